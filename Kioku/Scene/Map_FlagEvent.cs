/*
 * Holds flag-driven events: the stove and the paper, the bathroom hand, and the first entries into
 * the upper and blood-stained rooms and the reopened rooms. Tansu_Masaki tracks the paper: 0 not
 * taken, 1 taken, 2 revealed at the stove, 3 used on the cup. The other events each advance Phase
 * by one step. Every event returns "Move,Reset" so the scene is rebuilt with the changed flags.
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
        /// Returned by the stove click area while Tansu_Masaki is 1 or 2.
        /// </summary>
        static string Aburidashi()
        {
            string tag;
            // At 1 the paper is revealed for the first time and the flag moves to 2. At 2 the
            // revealed picture is only shown again.
            if (GameData.Tansu_Masaki == 1)
            {
                MessageWindow.Show("桜井 咲", "！","saki_normal.png");
                MessageWindow.Show("桜井 蒔", "？","maki_nothing.png");
                MessageWindow.Show("冗談のつもりで、おじいさんの紙を炙ってみた。");
                using (Picture aburidashi = new Picture())
                {
                    aburidashi.width = 0.5f;
                    aburidashi.pictureformat = DirectX.TransparentFormat;
                    aburidashi.Reset("aburidashi.png");
                    aburidashi.FadeIn(1000);
                    Wait.Run(1000);
                    MessageWindow.Show("桜井 咲", "さっぱり解らない（キリッ","saki_normal.png");
                    MessageWindow.Show("意外にも炙り出しだったが、やっぱりよくわからなかった。");
                    aburidashi.FadeOut(1000);
                    Wait.Run(1000);
                }
                // At 2 the cup in scene 23 can be turned.
                GameData.Tansu_Masaki = 2;
                tag = "Move,Reset";
            }
            else
            {
                using (Picture aburidashi = new Picture())
                {
                    aburidashi.width = 0.5f;
                    aburidashi.pictureformat = DirectX.TransparentFormat;
                    aburidashi.Reset("aburidashi.png");
                    aburidashi.FadeIn(1000);
                    Wait.Run(1000);
                    MessageWindow.Show("ここで炙りだした紙があるが…この意味はなんだろう。何かを回すのか…？");
                    aburidashi.FadeOut(1000);
                    Wait.Run(1000);
                }
                tag = "Move,Reset";
            }
            return tag;
        }

        /// <summary>
        /// Returned by the chest click area in scene 21 only while Tansu_Masaki is 0.
        /// </summary>
        static string Tansu_Masaki()
        {
            MessageWindow.Show("ほとんど空だが、紙のようなものが入っている。");
            using (Picture hakushi = new Picture())
            {
                hakushi.width = 0.5f;
                hakushi.pictureformat = DirectX.TransparentFormat;
                hakushi.Reset("hakushi.png");
                hakushi.FadeIn(1000);
                Wait.Run(1000);
                MessageWindow.Show("桜井 咲", "何これ。白紙？","saki_nothing.png");
                MessageWindow.Show("一応持っておくことにした。");
                hakushi.FadeOut(1000);
                Wait.Run(1000);
            }
            GameData.Tansu_Masaki = 1;
            return "Move,Reset";
        }


        /// <summary>
        /// Started by Move in scene 33 at Phase 14; Phase 15 unlocks the child's room door in scene
        /// 42.
        /// </summary>
        static string Hand()
        {
            string tag;
            using(Picture pic = new Picture())
            using (MP3 mp3 = new MP3("surprise.mp3", false))
            {
                pic.height = 1f;
                pic.pictureformat = DirectX.TransparentFormat;
                pic.Reset("hand.png");
                mp3.Play();
                Wait.Run(1000);
                pic.FadeOut(500);
                Wait.Run(1000);
                GameData.Phase = 15;
                tag = "Move,Reset";
            }
            return tag;
        }

        /// <summary>
        /// Started by Move in scene 21 at Phase 11. Phase 12 then starts the first fight with the
        /// grandfather's ghost in scenes 1 to 3.
        /// </summary>
        static string Enter_Masaki()
        {
            MessageWindow.Show("桜井 咲", "ふーん…嫌な気配はしないね。","saki_nothing.png");
            MessageWindow.Show("咲にはだんだん霊感がついてきていた。ここには何もいないようだ。");
            GameData.Phase = 12;
            return "Move,Reset";
        }

        /// <summary>
        /// Started by Move in any of scenes 24 to 27 at Phase 20. Phase 21 locks the exits there
        /// and puts the bloodstain click area in scene 27.
        /// </summary>
        static string Enter_Yasu()
        {
            MessageWindow.Show("桜井 咲", "！？", "saki_surprised.png");
            MessageWindow.Show("部屋中にこびりついた血…。");
            MessageWindow.Show("これが意味するものとは…。");
            GameData.Phase = 21;
            return "Move,Reset";
        }

        /// <summary>
        /// Started by Move in scenes 36 to 39 at Phase 3. Phase 4 turns the exits there into
        /// SecondBattle and opens scene 22 from scene 19.
        /// </summary>
        static string Enter()
        {
            MessageWindow.Show("桜井 咲", "あれ？この部屋って入れたっけ？", "saki_nothing.png");
            MessageWindow.Show("桜井 蒔", "ううん…さっき叔母さんを除霊したから封印が解けたのかも。", "maki_nothing.png");
            MessageWindow.Show("桜井 咲", "え！？さっきの叔母さんだったの？", "saki_surprised.png");
            MessageWindow.Show("桜井 蒔", "うん。", "maki_nothing.png");
            MessageWindow.Show("桜井 咲", "…なんかごめん。", "saki_uneasy.png");
            MessageWindow.Show("桜井 蒔", "いいのよ。あんな姿から解放されて、叔母もきっと喜んでるわ。", "maki_normal.png");
            MessageWindow.Show("なんだか、複雑な気持ちだ。");
            GameData.Phase = 4;
            return "Move,Reset";
        }
    }
}
