/*
 * Plays the start-up sequence: it hides the cursor, fades the logo and then a content warning in
 * and out with pauses between, shows the cursor again, and hands over to the title screen.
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
        static string Opening()
        {
            Mouse.Hide();
            Wait.Run(2000);
            using (Picture logo = new Picture())
            {
                logo.width = 0.5f;
                logo.Reset("logo.jpg");
                logo.FadeIn(200);
                Wait.Run(2000);
                logo.FadeOut(200);
                Wait.Run(2000);
            }
            using (Picture warning = new Picture())
            {
                // The warning text is drawn with the small font so its four lines fit.
                warning.font = Window.SmallFont;
                warning.Reset("この物語はフィクションであり、\n実在の人物名・団体名等とは一切関係ありません。\nまた、このゲームには恐怖表現・暴力表現が含まれます。\nプレイする際はご注意ください。");
                warning.FadeIn(200);
                Wait.Run(3000);
                warning.FadeOut(200);
                Wait.Run(2000);
            }
            Mouse.Show();
            return "Title";
        }
    }
}
