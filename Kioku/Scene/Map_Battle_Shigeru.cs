/*
 * Runs the fight that Move starts on entering the locked room, scene 40, at Phase 17. The ghost's
 * arguments and type depend on Hard. A win sets Phase 18, so the device in that room opens the
 * Numeron puzzle with its introduction. A loss returns to the title screen.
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
        static string Shigeru_Battle(MP3 mp3)
        {
            string tag;
            mp3.Stop();
            if (GameData.Hard == 0)
            {
                Ghost.Add("shigeru_battle.png", 50, 15, Ghost.Type.ZigZag);
            }
            else if (GameData.Hard == 1)
            {
                // Hard 1 and Hard 2 use the same numbers and differ only in movement type.
                Ghost.Add("shigeru_battle.png", 100, 20, Ghost.Type.ZigZagAlwaysStealth);
            }
            else if (GameData.Hard == 2)
            {
                Ghost.Add("shigeru_battle.png", 100, 20, Ghost.Type.Shigeru_K);
            }
            Ghost.Show();
            using (MP3 battlebgm = new MP3("battlebgm1.mp3", true))
            {
                battlebgm.Play();
                if (Ghost.Run())
                {
                    battlebgm.Stop();
                    mp3.Play();
                    MessageWindow.Show("桜井 咲", "さて、あの箪笥（たんす）を開けてみようか。","saki_normal.png");
                    MessageWindow.Show("あんなからくりで守っていた箪笥だ。何か特別なものが有るに違いない。");
                    GameData.Phase = 18;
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
