/*
 * Runs the first fight with the grandfather's ghost, whose result does not depend on how the fight
 * goes. Ghost.Run's result is not checked; whether play continues rests only on the Salt flag
 * collected earlier in the kitchen. With salt, a blackout scene plays and Phase moves to 13.
 * Without it, the method returns "Title" and the session ends.
 */
using System;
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
        /// Started by Move in scenes 1 to 3 once Phase is 12.
        /// </summary>
        static string Masaki_Battle_1(MP3 mp3)
        {
            string tag;
            mp3.Stop();
            if (GameData.Hard == 0)
            {
                // The boss uses the same numbers on every difficulty; only the movement type
                // changes.
                Ghost.AddBoss("masaki_battle.png", 999, 30f, Ghost.Type.ZigZagJump);
            }
            else if (GameData.Hard == 1)
            {
                Ghost.AddBoss("masaki_battle.png", 999, 30f, Ghost.Type.ZigZagStealth);
            }
            else if (GameData.Hard == 2)
            {
                Ghost.AddBoss("masaki_battle.png", 999, 30f, Ghost.Type.Masaki_K);
            }
            Ghost.Show();
            using (MP3 battlebgm = new MP3("battlebgm1.mp3", true))
            {
                battlebgm.Play();
                Ghost.Run();
                // The result of Ghost.Run above is ignored. Having picked up the salt in the
                // kitchen is what lets play continue.
                if (GameData.Salt == 1)
                {
                    battlebgm.Stop();
                    using (Picture black = new Picture())
                    {
                        // The cursor is hidden during the blackout and shown again before play
                        // resumes.
                        Mouse.Hide();
                        black.Reset("Black");
                        MessageWindow.Show("咲は目の前が暗くなっていくのを感じた。");
                        MessageWindow.Show("死ぬのって、こんな感じなのか…。");
                        MessageWindow.Show("自分も、ここに囚われるのだろうか…。");
                        MessageWindow.Show("そういえば、怨霊は幽霊も襲うんだよね…。");
                        MessageWindow.Show("蒔…うまく逃げてくれたかな…。");
                        MessageWindow.Show("…。");
                        Wait.Run(2000);
                        black.FadeOut(2000);
                        Wait.Run(2000);
                    }
                    MessageWindow.Show("桜井 蒔", "咲！咲！","maki_nothing.png");
                    MessageWindow.Show("蒔が私の体を揺らしていた。蒔が無事でよかった。");
                    MessageWindow.Show("…私の体！？");
                    MessageWindow.Show("桜井 咲", "あれ…私…死んでないの？","saki_at_a_loss.png");
                    MessageWindow.Show("桜井 蒔", "大丈夫、咲は生きてるよ。私は死んでるけど。","maki_normal.png");
                    MessageWindow.Show("桜井 咲", "本当？","saki_surprised.png");
                    MessageWindow.Show("桜井 蒔", "塩が身代わりになってくれたみたい。やっぱり、霊には塩だったね。","maki_normal.png");
                    MessageWindow.Show("蒔は湿気きった塩の袋を揺らした。");
                    MessageWindow.Show("桜井 蒔", "もう次はないと思う。助かってよかった…。","maki_nothing.png");
                    MessageWindow.Show("桜井 咲", "へぇー…。","saki_nothing.png");
                    MessageWindow.Show("桜井 蒔", "そういえばついさっき、風呂場の方で音がしたよ。","maki_nothing.png");
                    MessageWindow.Show("行くしかないか。");
                    Mouse.Show();
                    mp3.Play();
                    // Phase 13 places the door knob in scene 41 and opens the bathroom door in
                    // scene 34.
                    GameData.Phase = 13;
                    tag = "Move,Reset";
                }
                else
                {
                    tag = "Title";
                }
            }
            return tag;
        }
    }
}
