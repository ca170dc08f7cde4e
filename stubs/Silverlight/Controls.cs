// Stand-in for the Silverlight runtime: the System.Windows.Controls types that the app calls, plain.
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class Panel : FrameworkElement
    {
        public Brush Background { get; set; }
    }

    public class Grid : Panel
    {
    }
}
