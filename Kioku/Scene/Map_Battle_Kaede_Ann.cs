/*
 * Runs the first two battles, which share one pattern. Each stops the map track, shows the lines,
 * adds a ghost whose arguments and movement type depend on Hard, and plays the battle track while
 * Ghost.Run decides the fight. A win moves Phase on and returns "Move,Reset" so the current scene
 * is rebuilt with the new phase. A loss returns "Title", which ends the Map loop.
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
        /// Started by Move on entering scene 13 or 14 at Phase 2.
        /// </summary>
        static string FirstBattle(MP3 mp3)
        {
            string tag;
            // The map track stops before the battle track starts and is played again only after a
            // win.
            mp3.Stop();
            MessageWindow.Show("桜井 蒔", "ん…。","maki_nothing.png");
            MessageWindow.Show("桜井 咲", "え？","saki_surprised3.png");
            MessageWindow.Show("桜井 蒔", "怨霊の気配…。","maki_nothing.png");
            MessageWindow.Show("桜井 咲", "えぇーっ、本当に？","saki_at_a_loss.png");
            MessageWindow.Show("桜井 蒔", "早く、刀を。","maki_mean.png");
            MessageWindow.Show("システム", "怨霊を倒してください。倒すまで他の行動は出来ません。");
            MessageWindow.Show("システム", "・左クリックで刀を振ります。\n・弱点を狙うと体力が表示されます。\n・攻撃できる距離になるとリングが青くなります。");
            // With a Hard value outside 0 to 2, no ghost is added before Ghost.Show and Ghost.Run.
            if (GameData.Hard == 0)
            {
                Ghost.Add("kaede_battle.png", 30, 5, Ghost.Type.Straight);
            }
            else if (GameData.Hard == 1)
            {
                Ghost.Add("kaede_battle.png", 50, 10, Ghost.Type.Straight);
            }
            else if (GameData.Hard == 2)
            {
                Ghost.Add("kaede_battle.png", 50, 10, Ghost.Type.Kaede_K);
            }
            Ghost.Show();
            using (MP3 battlebgm = new MP3("battlebgm1.mp3", true))
            {
                battlebgm.Play();
                // A true result is handled as a win; anything else sends the player back to the
                // title screen.
                if (Ghost.Run())
                {
                    battlebgm.Stop();
                    mp3.Play();
                    MessageWindow.Show("桜井 咲", "はぁ、はぁ…。","saki_tired.png");
                    MessageWindow.Show("桜井 蒔", "お疲れ様。","maki_nothing.png");
                    MessageWindow.Show("桜井 咲", "蒔の方が上手く振れるんじゃないの？","saki_tired.png");
                    MessageWindow.Show("桜井 蒔", "あ…残念ながら、幽霊が使っても効かないの。","maki_uneasy.png");
                    MessageWindow.Show("桜井 咲", "なーんだ…。","saki_uneasy.png");
                    MessageWindow.Show("システム", "尚、ダメージを受けていても怨霊を倒すと回復します。後の戦闘への影響はありません。");
                    // Phase 3 opens the rooms gated at Phase 3 or higher and arms the "Enter"
                    // event in scenes 36 to 39.
                    GameData.Phase = 3;
                    tag = "Move,Reset";
                }
                else
                {
                    tag = "Title";
                }
            }
            return tag;
        }

        /// <summary>
        /// Started by the turn click areas in scenes 36 to 39 while Phase is 4.
        /// </summary>
        static string SecondBattle(MP3 mp3)
        {
            string tag;
            mp3.Stop();
            MessageWindow.Show("桜井 咲", "あれ？開かない…。","saki_uneasy.png");
            MessageWindow.Show("桜井 蒔", "あ…また怨霊…。","maki_nothing.png");
            MessageWindow.Show("桜井 咲", "あ…うん…何かわかる気がする。","saki_at_a_loss.png");
            // Easy keeps the straight movement type, and only the Hard 1 and Hard 2 branches
            // change it.
            if (GameData.Hard == 0)
            {
                Ghost.Add("ann_battle.png", 50, 10, Ghost.Type.Straight);
            }
            else if (GameData.Hard == 1)
            {
                Ghost.Add("ann_battle.png", 50, 10, Ghost.Type.Avoid);
            }
            else if (GameData.Hard == 2)
            {
                Ghost.Add("ann_battle.png", 50, 10, Ghost.Type.Ann_K);
            }
            Ghost.Show();
            using (MP3 battlebgm = new MP3("battlebgm1.mp3", true))
            {
                battlebgm.Play();
                if (Ghost.Run())
                {
                    battlebgm.Stop();
                    mp3.Play();
                    MessageWindow.Show("桜井 咲", "今のもご家族の方？","saki_nothing.png");
                    MessageWindow.Show("桜井 蒔", "そうよ。","maki_nothing.png");
                    MessageWindow.Show("詳しく聞くのはやめておこう。");
                    MessageWindow.Show("桜井 蒔", "というか、この屋敷に居る霊はみんな桜井家の人々。","maki_nothing.png");
                    MessageWindow.Show("今しがた、詳細は聞かないでおこうとした所なのだが…。");
                    MessageWindow.Show("桜井 咲", "え、そうなんだ。","saki_surprised3.png");
                    MessageWindow.Show("桜井 蒔", "昔、ある事件があって…みんな死んじゃった。私もね。","maki_nothing.png");
                    MessageWindow.Show("桜井 咲", "さらっと言ってくれるけど…すごく…血生臭いね…。","saki_at_a_loss.png");
                    // Phase 5 makes the kitchen cupboard in scene 22 lead to the padlock puzzle.
                    GameData.Phase = 5;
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
