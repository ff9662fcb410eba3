/*
 * Runs the fight that the bloodstain click area in scene 27 starts at Phase 21. The map track
 * keeps playing through the first lines and stops only just before the ghost is added. The easy
 * branch shows an extra warning, and the Hard 1 branch hands over the doll. That doll is the item
 * the Hard 1 epilogue in Ending shows again. A win sets Phase 22, and entering scene 19 then
 * starts the second fight with the grandfather's ghost.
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
        static string Yasu_Battle(MP3 mp3)
        {
            string tag;
            MessageWindow.Show("血痕が人の形に見える…。");
            MessageWindow.Show("一体、ここで何があったのだろうか…。");
            Wait.Run(1000);
            MessageWindow.Show("桜井 咲", "…？","saki_surprised3.png");
            MessageWindow.Show("突然、何かの気配を感じた。");
            // The map track is stopped only after the opening lines, unlike the other battles.
            mp3.Stop();
            if (GameData.Hard == 0)
            {
                Ghost.Add("yasu_battle.png", 100, 15, Ghost.Type.ZigZagAlwaysStealth);
            }
            else if (GameData.Hard == 1)
            {
                Ghost.Add("yasu_battle.png", 150, 20, Ghost.Type.ZigZagJump);
            }
            else if (GameData.Hard == 2)
            {
                Ghost.Add("yasu_battle.png", 150, 20, Ghost.Type.Yasu_K);
            }
            Ghost.Show();
            using (MP3 battlebgm = new MP3("battlebgm1.mp3", true))
            {
                battlebgm.Play();
                // This warning is shown on the easy mode only, even though the easy ghost uses the
                // stealth movement type.
                if (GameData.Hard == 0)
                {
                    MessageWindow.Show("桜井 蒔", "これは…。","maki_mean.png");
                    MessageWindow.Show("桜井 蒔", "ちゃんと追っていないと見えなくなるわ。気をつけて！","maki_mean.png");
                }
                if (Ghost.Run())
                {
                    battlebgm.Stop();
                    MessageWindow.Show("桜井 咲", "はぁ…。","saki_tired.png");
                    MessageWindow.Show("桜井 蒔", "楊叔父さん、強かったね。","maki_normal.png");
                    MessageWindow.Show("桜井 咲", "…。","saki_blue.png");
                    MessageWindow.Show("桜井 蒔", "咲？","maki_nothing.png");
                    MessageWindow.Show("桜井 咲", "もう…嫌になってきた…。","saki_blue.png");
                    MessageWindow.Show("桜井 蒔", "どうしたの…？","maki_nothing.png");
                    MessageWindow.Show("桜井 咲", "家を間違えて、ちょっと玄関に入ったらいきなり閉じ込められて…。","saki_blue.png");
                    MessageWindow.Show("桜井 咲", "お次は実体もない人間に延々刀を振り回して？","saki_blue.png");
                    MessageWindow.Show("桜井 咲", "おまけに謎解きをしてやっと見つかったものはロリ雑誌？ふざけないでよ！","saki_blue.png");
                    MessageWindow.Show("言うと、咲はぽろぽろと泣き始めた。");
                    MessageWindow.Show("桜井 蒔", "…。","maki_uneasy.png");
                    MessageWindow.Show("桜井 蒔", "うん…咲も…辛いと思う。急にこんな屋敷に閉じ込められて…。","maki_uneasy.png");
                    MessageWindow.Show("桜井 蒔", "私も初めは…今よりずっと苦しかったから…。","maki_uneasy.png");
                    MessageWindow.Show("桜井 咲", "…。","saki_blue.png");
                    // Only Hard 1 mentions the doll here, matching the doll display below and the
                    // doll scene in the Hard 1 ending.
                    if (GameData.Hard == 1) { MessageWindow.Show("蒔は咲の手に何かを握らせた。"); }
                    MessageWindow.Show("桜井 蒔", "ごめんね…。","maki_uneasy.png");
                    MessageWindow.Show("蒔は部屋を出て行った。");
                    // A black picture in the default group covers the map while the inner lines
                    // play, then fades away.
                    using (Picture pic = new Picture())
                    {
                        pic.Reset("Black");
                        pic.FadeIn(2000);
                        Wait.Run(2000);
                        MessageWindow.Show("…。");
                        MessageWindow.Show("何してるんだろう、私…感情的になって…。");
                        MessageWindow.Show("苦しんでるのは蒔の方だ。私よりずっと、ずっと前からここで…しかも殺されて…。");
                        MessageWindow.Show("どうして蒔が謝る必要が有るの？謝るのは、私の方だ…。");
                        pic.FadeOut(2000);
                        Wait.Run(2000);
                    }

                    MessageWindow.Show("蒔を探さなきゃ…。");
                    if (GameData.Hard == 1)
                    {
                        MessageWindow.Show("と、咲は手の中に入っていたものを見た。");
                        // Placed with transparency at half width and faded in, then out, before
                        // the using block disposes it.
                        using (Picture doll = new Picture())
                        {
                            doll.width = 0.5f;
                            doll.pictureformat = DirectX.TransparentFormat;
                            doll.Reset("doll.png");
                            doll.FadeIn(1000);
                            Wait.Run(1000);
                            MessageWindow.Show("蒔をデフォルメした人形のようだ。身代わりのつもりだろうか。");
                            MessageWindow.Show("とりあえずポケットに入れておいた。");
                            doll.FadeOut(1000);
                            Wait.Run(1000);
                        }
                    }

                    mp3.Play();
                    // Phase 22 arms the fight in scene 19.
                    GameData.Phase = 22;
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
