using System.Windows;
using System.Windows.Controls;

namespace InteraktivniKlient
{
    /// <summary>
    /// Interaction logic for NewGame.xaml
    /// </summary>
    public partial class NewGame : Window
    {
        /// <summary>
        /// Only loads the XAML layout; adds no behavior of its own.
        /// </summary>
        public NewGame()
        {
            InitializeComponent();
        }
    }
}
