using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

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
        /// Plays the closing sequence once Move finds Phase 24 in scene 23. It releases the cursor
        /// and shows one of two epilogues, chosen by Hard. It then scrolls seven credit text blocks
        /// alongside four images, shows the logo and the ending's title, and saves. The save step
        /// raises Cleared when the ending just seen is the newest one unlocked, and Title reads
        /// Cleared to offer harder difficulties. Returning "Title" lands in Map's own "Title" case,
        /// which ends the session.
        /// </summary>
        static string Ending(MP3 mp3, Picture background)
        {
            // Play is over: the map track, cursor and shadow are switched off, and the cursor is
            // no longer confined to the window.
            mp3.Stop();
            Mouse.Hide();
            Shadow.Hide();
            Window.MouseUnLock();

            // Hard 0 and Hard 1 share the waking-up epilogue, which has one inner branch each;
            // Hard 2 plays a separate scene.
            if (GameData.Hard != 2)
            {
                background.Reset("00_after.jpg");
                using (Picture black = new Picture())
                {
                    black.Reset("Black");
                    black.FadeOut(2000);
                    Wait.Run(2000);
                }

                MessageWindow.Show("咲は用があって親戚の家に向かっていた。");
                MessageWindow.Show("一人で行った事はなかったが、遠い昔に来た覚えが有り、住所も分かっていた。");
                MessageWindow.Show("そして今、かなり古ぼけた塀のある空き地の前で目を覚ました。");
                MessageWindow.Show("桜井 咲", "うう…ん…？","saki_at_a_loss.png");
                MessageWindow.Show("こんな所に、今まで座り込んでいたのか…？");
                MessageWindow.Show("桜井 咲", "あれ…？何してたんだっけ？","saki_nothing.png");
                MessageWindow.Show("何か、壮大な出来事があったような…。");
                if (GameData.Hard == 0)
                {
                    MessageWindow.Show("しかし、どうにも思い出せない。");
                    MessageWindow.Show("桜井 咲", "ま、いっか。早く叔父さんの家に行かなきゃ。","saki_normal.png");
                    MessageWindow.Show("咲は元気に去っていった。");
                }
                else if (GameData.Hard == 1)
                {
                    // The doll matches the one handed over in Yasu_Battle on Hard 1.
                    MessageWindow.Show("ふと、咲はポケットに何か入っているのに気付いた。");
                    using (Picture doll = new Picture())
                    {
                        doll.width = 0.5f;
                        doll.pictureformat = DirectX.TransparentFormat;
                        doll.Reset("doll.png");
                        doll.FadeIn(1000);
                        Wait.Run(1000);
                        MessageWindow.Show("桜井 咲", "！","saki_surprised3.png");
                        MessageWindow.Show("蒔の人形だった。");
                        MessageWindow.Show("咲は思い出した。あの屋敷、刀、怨霊、そして蒔…。");
                        doll.FadeOut(1000);
                        Wait.Run(1000);
                    }
                    MessageWindow.Show("桜井 咲", "蒔…。","saki_nothing.png");
                    MessageWindow.Show("遂に、脱出したのか…。");
                    MessageWindow.Show("もう、蒔に会うことも無いのだろう…。");
                    MessageWindow.Show("そんなことを考えながら、咲は道路に佇んでいた。");
                    Wait.Run(1000);
                    MessageWindow.Show("桜井 蒔", "…さよなら、咲。");
                    Wait.Run(1000);
                    MessageWindow.Show("桜井 咲", "…。","saki_nothing.png");
                    MessageWindow.Show("桜井 咲", "…さよなら。","saki_normal.png");
                    MessageWindow.Show("蒔がどこかで云っている気がした。");
                }
                MessageWindow.Show("陽射しの明るい、ある夏の話であった。");
                using (Picture black = new Picture())
                {
                    black.Reset("Black");
                    black.FadeIn(2000);
                    Wait.Run(2000);
                }
                // The background goes black so only the credits show during the scroll.
                background.Reset("Black");
            }
            else
            {
                background.Reset("futari.jpg");
                using (Picture black = new Picture())
                {
                    black.Reset("Black");
                    black.FadeOut(2000);
                    Wait.Run(2000);
                }
                MessageWindow.Show("暗闇の中、二人は向き合っていた。咲の懐中電灯だけが、二人の影を作っていた。");
                MessageWindow.Show("桜井 蒔", "咲…分かったんだね…。","maki_nothing.png");
                MessageWindow.Show("桜井 咲", "あれだけ強い霊と戦ってたら、分かるようにもなるよ…。","saki_nothing.png");
                MessageWindow.Show("咲の霊感は凄まじいものとなっていた。あんな演技に騙される筈はなかった。");
                MessageWindow.Show("咲は蒔の手を取り、さっきのことについて訊ねた。");
                MessageWindow.Show("桜井 咲", "変な冗談はやめてよ。どうしてあんなこと…。","saki_nothing.png");
                MessageWindow.Show("桜井 蒔", "…咲に斬って貰おうと思ったの。","maki_nothing.png");
                MessageWindow.Show("桜井 咲", "え…？","saki_surprised3.png");
                MessageWindow.Show("蒔の返事は突拍子もないものだった。");
                MessageWindow.Show("桜井 蒔", "私がいなくなれば、脱出できるかも知れないんだよ？あのまま斬ってくれれば良かったのに…。","maki_nothing.png");
                MessageWindow.Show("蒔にはどこか確信があるようだった。しかし…。");
                MessageWindow.Show("桜井 咲", "そんな…。だから…だからって…。","saki_at_a_loss.png");
                MessageWindow.Show("桜井 咲", "蒔だと分かってて斬るなんて、できないよ…。","saki_uneasy.png");
                MessageWindow.Show("そんなこと、できるはずが無い。");
                MessageWindow.Show("桜井 蒔", "じゃあ、どうするの！","maki_mean.png");
                MessageWindow.Show("桜井 咲", "！？","saki_surprised.png");
                MessageWindow.Show("咲の言葉に、蒔が初めて声を荒げた。");
                MessageWindow.Show("桜井 蒔", "外には出られないし、食べ物も無い。このままここで衰弱していく咲をただ見てるなんて…。","maki_mean.png");
                MessageWindow.Show("桜井 蒔", "私こそ、できない…。","maki_uneasy.png");
                MessageWindow.Show("桜井 咲", "…。","saki_uneasy.png");
                MessageWindow.Show("蒔も己の胸中を明かした。咲は返す言葉が見つからなかった。");
                Wait.Run(2000);
                MessageWindow.Show("桜井 咲", "…。","saki_nothing.png");
                MessageWindow.Show("桜井 咲", "そっか。わかった。","saki_normal.png");
                MessageWindow.Show("暫しの沈黙の後、口を開いたのは咲だった。");
                MessageWindow.Show("桜井 蒔", "咲…？","maki_nothing.png");
                MessageWindow.Show("咲はそう言うと手を放し、床の刀を拾い上げた。");
                MessageWindow.Show("桜井 咲", "でも蒔を斬るには私は弱すぎる。だから…。","saki_normal.png");
                MessageWindow.Show("そして切っ先を自らの身体に突き立て――");
                MessageWindow.Show("桜井 蒔", "あっ、咲！","maki_surprised3.png");
                // The sound comes from a stream from StreamManager and plays while the background
                // is black.
                using (Wav wav = new Wav(StreamManager.Get("zaku.wav")))
                {
                    background.Reset("Black");
                    wav.Play();
                    Wait.Run(2000);
                }
                MessageWindow.Show("桜井 咲", "さっきはごめんね、蒔。");
                Wait.Run(2000);
            }

            // The arrays are filled by the using headers below, so all eleven pictures and the
            // ending track are disposed together when the block ends.
            Picture[] credits = new Picture[7];
            Picture[] images = new Picture[4];
            using (MP3 ending = new MP3("ending.mp3", false))
            using (credits[0] = new Picture())
            using (credits[1] = new Picture())
            using (credits[2] = new Picture())
            using (credits[3] = new Picture())
            using (credits[4] = new Picture())
            using (credits[5] = new Picture())
            using (credits[6] = new Picture())
            using (images[0] = new Picture())
            using (images[1] = new Picture())
            using (images[2] = new Picture())
            using (images[3] = new Picture())
            {
                // Common setup for the text blocks: rendered within the stringsize box with the
                // small font, centered, in the right column at x 0.7. Each starts below the screen
                // at y 1.5.
                foreach (Picture item in credits)
                {
                    item.stringsize.Width = 512;
                    item.stringsize.Height = 1024;
                    item.font = Window.SmallFont;
                    item.stringalignment = StringAlignment.Center;
                    item.pictureformat = DirectX.TransparentFormat;
                    item.x = 0.7f;
                    item.width = 0.5f;
                    item.y = 1.5f;
                    item.height = 1;
                }
                
                // Images share the left column at x 0.3; their y is set every frame to follow the
                // credits.
                for (int i = 0; i < images.GetLength(0); i++)
                {
                    images[i].x = 0.3f;
                }
                images[0].Reset("saki_stand.jpg");
                images[0].width = 0.2f;
                images[1].Reset("boke.jpg");
                images[1].width = 0.3f;
                images[2].Reset("cut_in.jpg");
                images[2].width = 0.5f;
                images[3].Reset("td.jpg");
                images[3].width = 0.4f;

                // Reset receives text here rather than an image name. It is drawn with the font
                // and stringsize set above, and the leading newlines add spacing at the top of a
                // block.
                credits[0].Reset("\n\n\n\n\n「記憶」\n\n\nキャスト\n\n\n記憶に迷い込む少女　桜井 咲\n\n\n咲をサポートする霊　桜井 蒔\n\n\n初めて出会う怨霊　桜井 楓\n\n居間の怨霊　桜井 杏\n\n台所の怨霊　桜井 萌\n\nいたずらっ子　桜井 蒼\n\nロリコンからくり師　桜井 茂\n\n犯人はヤス　桜井 楊\n\nいたずらっ娘　桜井 梢\n");
                credits[1].Reset("\n\n最終兵器爺　桜井 柾\n\n\n窓から覗く男　桜井 柾\n\nトイレで呻く女　桜井 萌\n\n障子を覗く男　桜井 柾\n\n鏡に映る手　桜井 蒼\n\n\n\nスタッフ(敬称略)\n\n\n脚本\n\n\nMinato\n\n\n\nプログラム\n\n\nMinato\n\n");
                credits[2].Reset("\nTsukasa\n\nKenta Hayashi\n\nIC#Code\n\n\n\nグラフィック\n\n\nRin\n\nKaito\n\nMinato\n\nSora\n\n\nHaru\n\n武蔵システム\n\n森田\n\nミツバ\n\n\n");
                credits[3].Reset("\nアニメーション\n\n\nユズ\n\n\n\nサウンド\n\n\nナナ\n\n株式会社こだまプロダクション\n\nH/MIX GALLERY\n\n魔王魂\n\nOn-Jin ～音人～\n\nE.Effect\n\nCoderium\n\nかわの はな\n\nスターダスト☆花子\n\n\n");
                credits[4].Reset("\nテストプレイ\n\n\n森のクマ\n\nブルーフィールド\n\nKaito\n\n\n\n主題歌\n\n\n「青碧の瞳」\n\n\n作詞\n\n\nLumi\n\n\n\n作曲\n\n\nLumi\n\n");
                credits[5].Reset("\n\n編曲\n\n\nLumi\n\n\n\n歌\n\n\nIA\n\n\n\nスペシャルサンクス\n\n\nマイクロソフト\n\nコーエーテクモゲームス\n\nセイコーエプソン株式会社\n\n佐藤健二\n\nSBクリエイティブ株式会社\n\n日本電気株式会社\n");
                credits[6].Reset("\n独立行政法人大学入試センター\n\n牧野信一\n\n株式会社フジテレビジョン\n\n伯方塩業株式会社\n\n株式会社講談社\n\n株式会社小学館\n\n株式会社集英社\n\nStudio Hoshi\n\n\n\n制作\n\n\nMinato\n\n\n\nThank you for playing.\n\n\n\n");

                Stopwatch stopwatch = new Stopwatch();
                ending.Play();
                while (Window.While())
                {
                    stopwatch.Split();
                    // The first block starts at y 1.5 and rises 7.5 for every 217000 of
                    // Stopwatch.Milliseconds. At 100000 it sits near 1.5 − 3.456 = −1.956.
                    credits[0].y = 1.5f - 7.5f * stopwatch.Milliseconds / 217000;
                    // Blocks are spaced 0.975 apart, so block k sits at the first block's y plus
                    // 0.975 × k; the last block's offset is 5.85.
                    credits[1].y = credits[0].y + 0.975f;
                    credits[2].y = credits[0].y + 1.95f;
                    credits[3].y = credits[0].y + 2.925f;
                    credits[4].y = credits[0].y + 3.9f;
                    credits[5].y = credits[0].y + 4.875f;
                    credits[6].y = credits[0].y + 5.85f;
                    // Each image rides with an even-numbered block, so the images appear one at a
                    // time between texts.
                    images[0].y = credits[0].y;
                    images[1].y = credits[2].y;
                    images[2].y = credits[4].y;
                    images[3].y = credits[6].y;
                    
                    // The scroll ends once the last block reaches −0.5, that is when the first
                    // block reaches −6.35, at a Milliseconds value of about 7.85 × 217000 / 7.5 ≈
                    // 227127.
                    if (credits[6].y <= -0.5f) { Window.Break(); }
                    Window.Refresh();
                }

                using (Picture logo = new Picture())
                {
                    logo.width = 0.5f;
                    logo.Reset("logo.jpg");
                    logo.FadeIn(2000);
                    Wait.Run(2000);
                    // The two waits hold the logo fully shown for 4000 between the fades.
                    Wait.Run(2000);
                    logo.FadeOut(2000);
                    Wait.Run(2000);
                }

                Wait.Run(2000);

                using (Picture last = new Picture())
                {
                    // The ending's title depends on the difficulty just finished; with any other
                    // Hard value the picture is faded with no content set.
                    if (GameData.Hard == 0) { last.Reset("第一エンディング「残滓」"); }
                    else if (GameData.Hard == 1) { last.Reset("第二エンディング「記憶」"); }
                    else if (GameData.Hard == 2) { last.Reset("第三エンディング「久遠」"); }
                    last.FadeIn(2000);
                    Wait.Run(2000);
                    Wait.Run(2000);
                    last.FadeOut(2000);
                    Wait.Run(2000);
                }
            }

            Wait.Run(2000);

            // Cleared rises only when the difficulty just finished is the newest unlocked one. A
            // first easy clear moves it from 0 to 1 and a first Hard 1 clear from 1 to 2. Clearing
            // easy again with Cleared already 1 reaches the plain save branch below. Every branch
            // saves, so the saved Phase 24 lets Title offer to replay this ending.
            if (GameData.Hard == 0 && GameData.Cleared == 0)
            {
                GameData.Cleared = 1;
                GameData.Save();
                MessageWindow.Show("システム", "難易度「ハード」が追加されました。セーブしました。");
            }
            else if (GameData.Hard == 1 && GameData.Cleared == 1)
            {
                GameData.Cleared = 2;
                GameData.Save();
                MessageWindow.Show("システム", "難易度「鬼畜」が追加されました。セーブしました。");
            }
            else if (GameData.Hard == 2 && GameData.Cleared == 2)
            {
                GameData.Save();
                try
                {
                    // Copies two images from a folder under the user's temp path into the working
                    // folder. File.Copy does not overwrite, so on a repeat clear the copy throws.
                    // That exception and any other are ignored, and the message still shows.
                    System.IO.File.Copy(Path.GetTempPath() + @"RenneTia_Kioku\Others\記憶_デスクトップ用.jpg", @"記憶_デスクトップ用.jpg");
                    System.IO.File.Copy(Path.GetTempPath() + @"RenneTia_Kioku\Others\記憶_携帯用.jpg", @"記憶_携帯用.jpg");
                }
                catch{}
                MessageWindow.Show("システム", "「記憶」フォルダに壁紙が追加されました。セーブしました。");
            }
            else
            {
                GameData.Save();
                MessageWindow.Show("システム", "セーブしました。");
            }

            Wait.Run(200);
            Mouse.Show();

            return "Title";
        }
    }
}
