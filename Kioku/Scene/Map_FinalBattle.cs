/*
 * Runs the final encounter that Move starts on entering scene 23 at Phase 23. On Hard 0 and 1 the
 * encounter is a fight decided by Ghost.Run, where a loss returns to the title screen. On Hard 2
 * it is a scripted scene with no fight. Every outcome except the lost fight sets Phase 24 and
 * returns "Move,Reset", so the rebuilt scene 23 starts Ending.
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
        static string Maki_Battle(MP3 mp3)
        {
            string tag;
            mp3.Stop();
            // Both branches open with the same lines over the standing picture; only Hard 0 and 1
            // go on to fight.
            if (GameData.Hard != 2)
            {
                // The standing picture is disposed before the battle starts, leaving the ghost on
                // its own.
                using (Picture maki = new Picture()) 
                {
                    maki.width = 0.2f;
                    maki.pictureformat = DirectX.TransparentFormat;
                    maki.Reset("maki_battle.png");
                    MessageWindow.Show("桜井 咲", "蒔！","saki_tired.png");
                    MessageWindow.Show("…蒔の様子がおかしい。");
                    MessageWindow.Show("桜井 咲", "！","saki_surprised.png");
                    MessageWindow.Show("咲は感じた。他の…他の、怨霊たちと同じ気配を。");
                    MessageWindow.Show("桜井 咲", "…。","saki_uneasy.png");
                    MessageWindow.Show("桜井 咲", "ごめん…。","saki_uneasy.png");
                    MessageWindow.Show("桜井 咲", "謝るの、間に合わなかった…。","saki_uneasy.png");
                    MessageWindow.Show("聞こえているのかいないのか、蒔はこちらに向かってきた。");
                }
                // Hard 1 keeps the same first number as Hard 0 but passes 3 instead of 15 and a
                // stealth jumping type.
                if (GameData.Hard == 0) { Ghost.Add("maki_battle.png", 80, 15, Ghost.Type.ZigZagStealth); }
                else if (GameData.Hard == 1) { Ghost.Add("maki_battle.png", 80, 3, Ghost.Type.ZigZagJumpStealth); }
                Ghost.Show();
                using (MP3 battlebgm = new MP3("battlebgm1.mp3", true))
                {
                    battlebgm.Play();
                    if (Ghost.Run())
                    {
                        battlebgm.Stop();
                        MessageWindow.Show("桜井 咲", "蒔…。","saki_uneasy.png");
                        MessageWindow.Show("桜井 咲", "これで…良かったんだよね…。","saki_uneasy.png");
                        // The black fade is disposed at the end of the block; the rebuilt scene
                        // then starts Ending, which begins with its own black fade.
                        using (Picture pic = new Picture())
                        {
                            pic.Reset("Black");
                            pic.FadeIn(2000);
                            Wait.Run(2000);
                        }
                        GameData.Phase = 24;
                        tag = "Move,Reset";
                    }
                    else
                    {
                        tag = "Title";
                    }
                }
            }
            else
            {
                using (Picture maki = new Picture())
                {
                    maki.width = 0.2f;
                    maki.pictureformat = DirectX.TransparentFormat;
                    maki.Reset("maki_battle.png");
                    MessageWindow.Show("桜井 咲", "蒔！","saki_tired.png");
                    MessageWindow.Show("…蒔の様子がおかしい。");
                    MessageWindow.Show("桜井 咲", "！","saki_surprised.png");
                    MessageWindow.Show("咲は感じた。他の…他の、怨霊たちと同じ気配を。");
                    MessageWindow.Show("桜井 咲", "…。","saki_uneasy.png");
                    MessageWindow.Show("桜井 咲", "ごめん…。","saki_uneasy.png");
                    MessageWindow.Show("桜井 咲", "謝るの、間に合わなかった…。","saki_uneasy.png");
                    MessageWindow.Show("聞こえているのかいないのか、蒔はこちらに向かってきた。");
                    Wait.Run(1000);
                    MessageWindow.Show("…と、その時だった。");
                    MessageWindow.Show("桜井 咲", "…！","saki_nothing.png");
                    MessageWindow.Show("桜井 咲", "蒔！もうやめてよ！","saki_mean.png");
                    MessageWindow.Show("何かが違う。そう思った。");
                    MessageWindow.Show("桜井 咲", "怨霊のふりしてるだけでしょ！わかってるんだから！","saki_mean.png");
                    MessageWindow.Show("咲は刀を投げ捨てた。");
                    MessageWindow.Show("桜井 蒔", "…。");
                    MessageWindow.Show("桜井 蒔", "うん…。");
                    MessageWindow.Show("返ってきたのは、他ならぬ蒔の声であった。");
                    using (Picture pic = new Picture())
                    {
                        pic.Reset("Black");
                        pic.FadeIn(2000);
                        Wait.Run(2000);
                    }
                }
                // Hard 2 reaches Phase 24 with no Ghost.Run call.
                GameData.Phase = 24;
                tag = "Move,Reset";
            }
            return tag;
        }
    }
}
