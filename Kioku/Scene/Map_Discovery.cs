/*
 * Holds the discovery events that Move starts as a scene is built or that click areas return. A
 * few are one-off scares that set a flag and return "Idle". That keeps the click areas Move
 * already registered for the current scene, so play resumes without a rebuild. The others advance
 * Phase or the Hole flag and return "Move,Reset", so the scene is rebuilt with its new targets.
 */
using System.Drawing;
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
        /// Started by Move in scene 18 only when the scene is entered from elsewhere and
        /// Windowghost is still 0.
        /// </summary>
        static string WindowGhost()
        {
            using (Picture pic = new Picture())
            using (MP3 mp3 = new MP3("surprise.mp3", false))
            {
                // Small transparent picture placed over the window area of the scene 18
                // background.
                pic.width = 0.05f;
                pic.x = 0.48f;
                pic.y = 0.285f;
                pic.pictureformat = DirectX.TransparentFormat;
                pic.Reset("windowghost.png");
                mp3.Play();
                Wait.Run(1000);
                pic.FadeOut(500);
                Wait.Run(1000);
            }
            // Setting the flag makes the scare play only once per game.
            GameData.Windowghost = 1;
            return "Idle";
        }

        /// <summary>
        /// Started by Move in scene 11 at Phase 8.
        /// </summary>
        static string Meet_Sou()
        {
            using (Picture pic = new Picture())
            {
                pic.x = 0.45f;
                pic.y = 0.43f;
                pic.width = 0.05f;
                // The figure slides to the right over 2000 while it is shown, and is faded out
                // before that movement ends.
                pic.Move(0.6f, 0.43f, 2000);
                pic.pictureformat = DirectX.TransparentFormat;
                pic.Reset("sou_ghost.png");
                Wait.Run(1500);
                pic.FadeOut(500);
                Wait.Run(500);
            }
            Wait.Run(200);
            MessageWindow.Show("桜井 咲", "今誰か…。", "saki_nothing.png");
            MessageWindow.Show("桜井 蒔", "それは蒼（そう）だね。叔母方の従兄弟。", "maki_nothing.png");
            MessageWindow.Show("桜井 咲", "こっちへ来いってことかな…。", "saki_nothing.png");
            // Phase 9 swaps scene 6 for the version with the writing, in which only the writing
            // leads on.
            GameData.Phase = 9;
            return "Idle";
        }

        /// <summary>
        /// Returned by the writing click area in scene 6. The scare waits until the cursor moves
        /// right of 0.3 on the screen, away from the writing's click area at the left edge.
        /// </summary>
        static string SouMessage()
        {
            MessageWindow.Show("血…のようなもので「こっち」と書いてある。");
            using (Picture pic = new Picture())
            using (MP3 mp3 = new MP3("surprise.mp3", false))
            {
                pic.x = 0.7f;
                pic.y = 0.8f;
                pic.width = 0.3f;
                pic.pictureformat = DirectX.TransparentFormat;
                pic.Reset("sou_battle.png");
                // The picture stays up with no sound until this loop ends; the shriek then plays.
                while (Window.While())
                {
                    if (Mouse.PointF.X > 0.3f)
                    {
                        Window.Break();
                    }
                    Window.Refresh();
                }
                mp3.Play();
                Wait.Run(1000);
                pic.FadeOut(500);
                Wait.Run(1000);
            }
            // Phase 10 starts Sou_Battle on entering scene 34 and plays the laugh in scene 33.
            GameData.Phase = 10;
            return "Move,Reset";
        }

        /// <summary>
        /// Started by Move on the tenth scene change after the katana is taken.
        /// </summary>
        static string Meet_Maki()
        {
            using (Picture pic = new Picture())
            using (Picture pic2 = new Picture())
            {
                pic.y = 0.6f;
                pic.width = 0.3f;
                pic.pictureformat = DirectX.TransparentFormat;
                pic.Reset("maki_ghost.png");
                
                // The sound is created, played and disposed before the first line shows.
                using (MP3 surprise = new MP3("surprise.mp3", false))
                {
                    surprise.PlaySync();
                }
                MessageWindow.Show("桜井 咲", "ぎゃあ！","saki_surprised2.png");
                MessageWindow.Show("幽霊", "きゃっ！","maki_surprised2.png");
                MessageWindow.Show("桜井 咲", "…。","saki_nothing.png");
                MessageWindow.Show("桜井 咲", "…幽霊。","saki_nothing.png");
                MessageWindow.Show("幽霊", "うん。","maki_nothing.png");
                MessageWindow.Show("幽霊…のようだ。");

                // The second picture replaces the first by cross-fading both over the same 500.
                pic2.y = 0.6f;
                pic2.width = 0.3f;
                pic2.pictureformat = DirectX.TransparentFormat;
                pic2.Reset("maki_stand.png");
                pic.FadeOut(500);
                pic2.FadeIn(500);
                Wait.Run(500);
                MessageWindow.Show("桜井 咲", "…消えないんだね。","saki_nothing.png");
                MessageWindow.Show("幽霊", "消えてもいいけど。ところで、どちら様？","maki_nothing.png");
                MessageWindow.Show("桜井 咲", "あ、私は桜井 咲。宜しく。","saki_normal.png");
                MessageWindow.Show("幽霊", "私、桜井 蒔（さくらい まき）。あ、それ…。","maki_nothing.png");
                MessageWindow.Show("蒔は手に持っている日本刀に気付いた。");
                MessageWindow.Show("桜井 咲", "ああ、これ。護身用にちょっとお借りしてました。返してくるね。","saki_normal.png");
                MessageWindow.Show("桜井 蒔", "…多分持っている方が良いよ。","maki_nothing.png");
                MessageWindow.Show("桜井 咲", "何で？","saki_nothing.png");
                MessageWindow.Show("桜井 蒔", "この屋敷には「怨霊」が居るの。","maki_nothing.png");
                MessageWindow.Show("桜井 咲", "怨霊？","saki_surprised3.png");
                MessageWindow.Show("お化けにも色々あるようだ。蒔は無害そうだが。");
                MessageWindow.Show("桜井 蒔", "ええ。彼らは人間や私達を襲って、しまいには呪い殺して怨霊にしてしまう。","maki_nothing.png");
                MessageWindow.Show("桜井 咲", "…。","saki_uneasy.png");
                MessageWindow.Show("桜井 蒔", "その刀には霊を斬る力が有るって伝えられてる。無いよりはましだと思う。","maki_nothing.png");
                MessageWindow.Show("桜井 咲", "うーん…人を斬ったことは一度もないんだけど…。","saki_uneasy.png");
                MessageWindow.Show("あったら犯罪である。");
                MessageWindow.Show("桜井 咲", "しばらく一緒に居てくれない？","saki_uneasy.png");
                MessageWindow.Show("桜井 蒔", "ああ…そうだね。うん。私もそんなに詳しくないけど。","maki_nothing.png");
            }
            MessageWindow.Show("蒔が同行する事になった。");
            // Phase 2 arms FirstBattle in scenes 13 and 14 and opens the exits gated on a nonzero
            // Phase.
            GameData.Phase = 2;
            return "Idle";
        }

        /// <summary>
        /// Hole 0 is the first look, which only explains the peephole. Hole 1 plays the scare and
        /// sets 2, after which Move shows a message instead of calling this method.
        /// </summary>
        static string Hole()
        {
            if (GameData.Hole == 0)
            {
                MessageWindow.Show("開かない。障子の穴から中が覗けそうだ。");
                GameData.Hole = 1;
            }
            else
            {
                // All three pictures use the "Pause" group so they are drawn over the map pictures
                // and shadow.
                using (Picture black = new Picture("Pause"))
                using (Picture cut_in = new Picture("Pause"))
                using (Picture hole = new Picture("Pause"))
                using (MP3 mp3 = new MP3("uwaaa.mp3", false))
                {
                    Mouse.Hide();
                    black.Reset("Black");
                    cut_in.x = 0.6f;
                    cut_in.y = 0.45f;
                    cut_in.height = 1.3f;
                    cut_in.Reset("face.jpg");
                    // The cut-in is loaded hidden and faded in only after the sound has started.
                    cut_in.Hide();
                    hole.height = 1f;
                    hole.pictureformat = DirectX.TransparentFormat;
                    hole.Reset("hole.png");
                    Wait.Run(500);
                    mp3.Play();
                    Wait.Run(500);
                    cut_in.FadeIn(500);
                    Wait.Run(700);
                    Mouse.Show();
                }
                MessageWindow.Show("！？");
                MessageWindow.Show("見なかったことにしよう…。");
                GameData.Hole = 2;
            }
            return "Move,Reset";
        }
    }
}
