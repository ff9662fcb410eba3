/*
 * Runs the fight that Move starts on entering scene 34 while Phase is 10, after the wall writing
 * has been read. The ghost's arguments and type depend on Hard. A win hands over the key by
 * setting Phase 11, which unlocks room 21 upstairs; a loss returns to the title screen.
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
        static string Sou_Battle(MP3 mp3)
        {
            string tag;
            mp3.Stop();
            if (GameData.Hard == 0)
            {
                // The easy branch uses lower numbers and a separate movement type.
                Ghost.Add("sou_battle.png", 30, 5, Ghost.Type.JumpEasy);
            }
            else if (GameData.Hard == 1)
            {
                Ghost.Add("sou_battle.png", 50, 10, Ghost.Type.Jump);
            }
            else if (GameData.Hard == 2)
            {
                Ghost.Add("sou_battle.png", 50, 10, Ghost.Type.Sou_K);
            }
            Ghost.Show();
            using (MP3 battlebgm = new MP3("battlebgm1.mp3", true))
            {
                battlebgm.Play();
                if (Ghost.Run())
                {
                    battlebgm.Stop();
                    mp3.Play();
                    MessageWindow.Show("蒼くんがいたところに、何か落ちている…。");
                    MessageWindow.Show("桜井 咲", "どこかの鍵だ…。", "saki_nothing.png");
                    MessageWindow.Show("桜井 蒔", "あ…それ、二階の、お祖父様の部屋の鍵だ。", "maki_nothing.png");
                    MessageWindow.Show("鍵を手に入れた。");
                    // Move checks Phase 11 both to unlock the door in scene 42 and to start
                    // Enter_Masaki in scene 21.
                    GameData.Phase = 11;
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
