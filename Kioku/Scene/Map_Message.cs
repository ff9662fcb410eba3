/*
 * Shows the text after the comma of a "Message,…" tag and returns "Idle" so the current click
 * areas stay active.
 */
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Microsoft.DirectX.DirectSound;

using Microsoft.Win32;

namespace Kioku
{
    partial class Program
    {
        static string Message(string tag)
        {
            MessageWindow.Show(GetParam(tag));
            return "Idle";
        }
    }
}
