// Stand-in for the Silverlight for Windows Phone Toolkit's WrapPanel: its children in order; the
// phone wraps them into rows of Width / child Width when it shows them.
using System.Windows.Controls;

namespace Microsoft.Phone.Controls
{
    public class WrapPanel : Panel
    {
    }
}
