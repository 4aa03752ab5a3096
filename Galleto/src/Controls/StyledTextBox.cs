using System.Windows.Controls;

namespace Galleto.Controls
{
    /// <summary>
    /// Text box of the program's forms; it looks and behaves as a plain TextBox.
    /// </summary>
    public class StyledTextBox : TextBox
    {
    }
}
