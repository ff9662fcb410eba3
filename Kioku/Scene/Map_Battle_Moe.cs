/*
 * Runs the third battle, which Move starts when scene 22 is entered at Phase 7, right after the
 * padlock has been opened. The ghost's arguments and movement type depend on Hard. A win sets
 * Phase 8, which arms Meet_Sou in scene 11 and the laugh in scene 12; a loss returns to the title
 * screen.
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
        static string ThirdBattle(MP3 mp3)
        {
            string tag;
            mp3.Stop();
            // Each difficulty uses a different movement type; Hard 1 and Hard 2 share the same
            // numbers.
            if (GameData.Hard == 0)
            {
                Ghost.Add("moe_battle.png", 50, 10, Ghost.Type.Avoid);
            }
            else if (GameData.Hard == 1)
            {
                Ghost.Add("moe_battle.png", 80, 10, Ghost.Type.ZigZag);
            }
            else if (GameData.Hard == 2)
            {
                Ghost.Add("moe_battle.png", 80, 10, Ghost.Type.Moe_K);
            }
            Ghost.Show();
            using (MP3 battlebgm = new MP3("battlebgm1.mp3", true))
            {
                battlebgm.Play();
                MessageWindow.Show("桜井 咲", "うわあ！","saki_surprised.png");
                MessageWindow.Show("桜井 蒔", "あ…お母さん…。","maki_nothing.png");
                MessageWindow.Show("蒔のお母さん…。");
                if (Ghost.Run())
                {
                    battlebgm.Stop();
                    mp3.Play();
                    GameData.Phase = 8;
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
