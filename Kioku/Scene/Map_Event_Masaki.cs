/*
 * Holds the kitchen and early-game events: the padlock puzzle, the storm shutters, the katana and
 * the salt. Each event reads or advances a flag in GameData and then hands control back to Map
 * through a tag. The padlock shares Numeron's dial loop but has a fixed code and no counters. The
 * shutters move through three states kept in GameData.Amado.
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
        /// <summary>
        /// Opened from the kitchen cupboard in scene 22 while Phase is 5 or 6.
        /// </summary>
        static string Nankinjou()
        {
            string tag;
            Picture[] digit = new Picture[4];
            using (Picture background = new Picture())
            using (digit[0] = new Picture())
            using (digit[1] = new Picture())
            using (digit[2] = new Picture())
            using (digit[3] = new Picture())
            {
                // Replaces the kitchen's click areas with the dials, back and open; the final
                // "Move,Reset" restores them.
                ClickPoint.Clear();
                ClickPoint.Add("戻る", 0.5f, 0.97f, 0.85f, 0.065f, "Back");
                ClickPoint.Add("回す", 0.78f, 0.45f, 0.05f, 0.1f, "one");
                ClickPoint.Add("回す", 0.78f, 0.56f, 0.05f, 0.1f, "ten");
                ClickPoint.Add("回す", 0.78f, 0.67f, 0.05f, 0.1f, "hundred");
                ClickPoint.Add("回す", 0.78f, 0.78f, 0.05f, 0.1f, "thousand");
                ClickPoint.Add("開ける", 0.78f, 0.2f, 0.2f, 0.2f, "open");

                background.height = 1;
                background.Reset("nankinjou.jpg");

                int digit1 = 0, digit2 = 0, digit3 = 0, digit4 = 0;
                digit[0].x = 0.78f; digit[0].y = 0.45f;
                digit[0].width = 0.05f;
                digit[0].Reset(digit1.ToString());
                digit[1].x = 0.78f; digit[1].y = 0.56f;
                digit[1].width = 0.05f;
                digit[1].Reset(digit2.ToString());
                digit[2].x = 0.78f; digit[2].y = 0.67f;
                digit[2].width = 0.05f;
                digit[2].Reset(digit3.ToString());
                digit[3].x = 0.78f; digit[3].y = 0.78f;
                digit[3].width = 0.05f;
                digit[3].Reset(digit4.ToString());

                // The first visit only explains the lock. Window.Break makes the loop below end at
                // its first check, so the method returns "Move,Reset" right after these lines,
                // with Phase set to 6.
                if (GameData.Phase == 5)
                {
                    MessageWindow.Show("桜井 咲", "あれ、鍵がかかってる。","saki_nothing.png");
                    MessageWindow.Show("桜井 蒔", "ああ、それ。妹の梢（こずえ）がいたずらするから、母上が付けたの。","maki_nothing.png");
                    MessageWindow.Show("桜井 咲", "ふーん。開けていい？","saki_nothing.png");
                    MessageWindow.Show("桜井 蒔", "もう住んでるわけでもないし、この家で何したって良いわよ。","maki_nothing.png");
                    MessageWindow.Show("桜井 蒔", "それの番号はね…確か床の間に手がかりがあったはず。","maki_surprised3.png");
                    MessageWindow.Show("桜井 咲", "刀の部屋ね。OK。","saki_normal.png");
                    GameData.Phase = 6;
                    Window.Break();
                }

                tag = "Idle";
                while (Window.While())
                {
                    switch (tag)
                    {
                        // The next Window.While check ends the loop, and the tag becomes
                        // "Move,Reset".
                        case "Back":
                            Window.Break();
                            continue;

                        // Waits for a click on any of the dials, back or open.
                        case "Idle":
                            while (Window.While())
                            {
                                tag = ClickPoint.Run();
                                if (tag != null) { Window.Break(); }
                                Window.Refresh();
                            }
                            continue;

                        case "open":
                            // Fixed code: dials from top to bottom must read 4, 9, 8, 9.
                            if (digit1 == 4 && digit2 == 9 && digit3 == 8 && digit4 == 9)
                            {
                                MessageWindow.Show("開いた。");
                                MessageWindow.Show("女", "なにを…して…いるの…？");
                                MessageWindow.Show("桜井 咲", "？","saki_nothing.png");
                                MessageWindow.Show("桜井 蒔", "咲、危ない！","maki_mean.png");
                                // Phase 7 makes the rebuilt kitchen start ThirdBattle at once.
                                GameData.Phase = 7;
                                Window.Break();
                            }
                            else
                            {
                                MessageWindow.Show("番号が違うようだ。");
                                tag = "Idle";
                            }
                            continue;

                        // Same stepping as Numeron: each click adds one and wraps 9 to 0.
                        case "one":
                            digit1++;
                            if (digit1 == 10) { digit1 = 0; }
                            break;

                        case "ten":
                            digit2++;
                            if (digit2 == 10) { digit2 = 0; }
                            break;

                        case "hundred":
                            digit3++;
                            if (digit3 == 10) { digit3 = 0; }
                            break;

                        case "thousand":
                            digit4++;
                            if (digit4 == 10) { digit4 = 0; }
                            break;
                    }
                    // Redraws all four dials after any change.
                    digit[0].Reset(digit1.ToString());
                    digit[1].Reset(digit2.ToString());
                    digit[2].Reset(digit3.ToString());
                    digit[3].Reset(digit4.ToString());
                    tag = "Idle";
                }
                tag = "Move,Reset";
            }
            return tag;
        }

        /// <summary>
        /// Handles the shutter click areas in scenes 1, 2, 10 and 20. The tag parameter is returned
        /// unchanged only when Amado is outside 0 to 2.
        /// </summary>
        static string Amado(string tag)
        {
            switch (GameData.Amado)
            {
                // First try only hints at breaking the glass; Move then relabels the click areas
                // for state 1.
                case 0:
                    MessageWindow.Show("開かない。ガラスを割って雨戸を開けられないだろうか…。");
                    GameData.Amado = 1;
                    tag = "Move,Reset";
                    break;
                // The kick attempt; state 2 is final.
                case 1:
                    using (MP3 mp3 = new MP3("dann.mp3", false))
                    {
                        mp3.Play();
                        MessageWindow.Show("桜井 咲", "はぁ！","saki_fight.png");
                        MessageWindow.Show("火事場の馬鹿力で蹴ってみたが、ヒビひとつ入らなかった。");
                        MessageWindow.Show("明らかにガラスの強度ではない。何か見えない力がはたらいているようだ…。");
                        MessageWindow.Show("桜井 咲", "痛ぁ…。","saki_at_a_loss.png");
                    }
                    GameData.Amado = 2;
                    tag = "Move,Reset";
                    break;
                case 2:
                    MessageWindow.Show("開かない。");
                    // "Idle" keeps the click areas, since no flag changed.
                    tag = "Idle";
                    break;
            }
            return tag;
        }

        /// <summary>
        /// Returned by the katana click area in scene 29, which exists only at Phase 0.
        /// </summary>
        static string Katana()
        {
            MessageWindow.Show("日本刀が飾ってある。");
            MessageWindow.Show("桜井 咲", "本物…？","saki_uneasy.png");
            MessageWindow.Show("桜井 咲", "重そうだけど、一応持っておこうかな…。","saki_uneasy.png");
            MessageWindow.Show("日本刀「桜華」を手に入れた。");
            // Phase 1 opens the exits gated on a nonzero Phase, and Step 0 restarts the count that
            // leads to Meet_Maki after ten scene changes.
            GameData.Phase = 1;
            GameData.Step = 0;
            MessageWindow.Show("システム", "呟きが更新されました。");
            MessageWindow.Show("システム", "ポーズ画面の「呟き」では、咲が現在考えている事を見ることができます。");
            return "Move,Reset";
        }

        /// <summary>
        /// Returned by the kitchen cupboard whenever the padlock is not due and Salt is still 0.
        /// </summary>
        static string Salt()
        {
            MessageWindow.Show("鍵は開いている。");
            MessageWindow.Show("桜井 咲", "何が出るかな♪", "saki_normal.png");
            MessageWindow.Show("桜井 蒔", "そんなにたいそうな物は無いと思うけど…。", "maki_nothing.png");
            MessageWindow.Show("桜井 咲", "あった！", "saki_normal.png");
            MessageWindow.Show("桜井 蒔", "？", "maki_nothing.png");
            using (Picture pic = new Picture())
            {
                pic.pictureformat = DirectX.TransparentFormat;
                pic.width = 0.5f;
                pic.Reset("salt.png");
                pic.FadeIn(1000);
                Wait.Run(1000);
                MessageWindow.Show("桜井 咲", "お化けと言えば、塩でしょ。","saki_normal.png");
                MessageWindow.Show("桜井 蒔", "なるほどね。何かに使えるかもね。","maki_nothing.png");
                MessageWindow.Show("塩を手に入れた。");
                pic.FadeOut(1000);
                Wait.Run(1000);
            }
            // Salt 1 is what lets play continue after the first fight with the grandfather's
            // ghost, and it removes this option from the cupboard.
            GameData.Salt = 1;
            return "Move,Reset";
        }
    }
}
