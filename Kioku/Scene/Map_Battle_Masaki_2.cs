/*
 * Runs the second fight with the grandfather's ghost, which Move starts on entering scene 19 at
 * Phase 22. Hard picks the boss arguments and movement type. A win sets Phase 23, which arms the
 * final encounter in scene 23; a loss returns to the title screen.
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
        static string Masaki_Battle_2(MP3 mp3)
        {
            string tag;
            mp3.Stop();
            if (GameData.Hard == 0)
            {
                // Easy uses lower boss numbers than Hard 1 and 2, which share theirs and differ
                // only in movement type.
                Ghost.AddBoss("masaki_battle.png", 100, 15f, Ghost.Type.ZigZagJump);
            }
            else if (GameData.Hard == 1)
            {
                Ghost.AddBoss("masaki_battle.png", 200, 20f, Ghost.Type.ZigZagStealth);
            }
            else if (GameData.Hard == 2)
            {
                Ghost.AddBoss("masaki_battle.png", 200, 20f, Ghost.Type.Masaki_K);
            }
            Ghost.Show();
            using (MP3 battlebgm = new MP3("battlebgm1.mp3", true))
            {
                battlebgm.Play();
                MessageWindow.Show("桜井 咲", "あ…蒔のおじいさん…。","saki_mean.png");
                MessageWindow.Show("桜井 咲", "私には友人がかかっているの。通らせて頂きます！","saki_mean.png");
                // The opening lines play over the battle track before the fight starts.
                if (Ghost.Run())
                {
                    battlebgm.Stop();
                    mp3.Play();
                    GameData.Phase = 23;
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
