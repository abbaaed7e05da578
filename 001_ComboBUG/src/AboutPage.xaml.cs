/*
 * Code-behind for the About page; its constructor only loads the page's XAML.
 */
using Microsoft.Phone.Controls;

namespace ComboBUG
{
    public partial class AboutPage : PhoneApplicationPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
