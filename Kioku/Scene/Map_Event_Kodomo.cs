/*
 * Holds the child's-room chain and the Numeron puzzle. The toy cup only turns once the stove has
 * revealed the hidden writing, moving Phase to 17. The door knob lines give Phase 14, and entering
 * the child's room gives Phase 16. Numeron is a four-dial lock with a random code, and it reports
 * how close the dials are with two counters. Each method hands control back to Map through
 * "Move,Reset" or "Idle".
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
        /// Returned by the cup click area in scene 23 until Phase 17.
        /// </summary>
        static string Tansu_Kodomo()
        {
            string tag;
            MessageWindow.Show("おもちゃのカップが置いてある。");
            // Tansu_Masaki 2 means the hidden writing was already revealed at the stove; turning
            // the cup moves it to 3 and Phase to 17.
            if (GameData.Tansu_Masaki == 2)
            {
                MessageWindow.Show("桜井 咲", "あ、そうだ！","saki_normal.png");
                MessageWindow.Show("咲は取れないカップを回してみた。");
                MessageWindow.Show("桜井 咲", "ん…うん…！","saki_fight.png");
                MessageWindow.Show("何とか回ったが異様に重たく、何かの手応えがあった。");
                GameData.Phase = 17;
                GameData.Tansu_Masaki = 3;
                tag = "Move,Reset";
            }
            else
            {
                MessageWindow.Show("箪笥にくっつけられているのか、取れない。");
                // "Idle" keeps scene 23's click areas, since nothing changed.
                tag = "Idle";
            }
            return tag;
        }

        /// <summary>
        /// Started by Move on entering scene 23 at Phase 15.
        /// </summary>
        static string Enter_Kodomo()
        {
            MessageWindow.Show("箪笥（たんす）の上に何かある…。");
            GameData.Phase = 16;
            return "Move,Reset";
        }

        /// <summary>
        /// Returned by the door knob click area in scene 41, which exists only at Phase 13; Phase
        /// 14 removes it and arms Hand in scene 33.
        /// </summary>
        static string Nob()
        {
            MessageWindow.Show("ドアノブが落ちている。");
            MessageWindow.Show("桜井 蒔", "あ。それ、子供部屋のドアノブね。梢（こずえ）がしょっちゅう外して遊んでたの。","maki_normal.png");
            MessageWindow.Show("桜井 咲", "そういえば、梢ちゃんって幽霊じゃないの？","saki_nothing.png");
            MessageWindow.Show("桜井 蒔", "梢はね…私達と一緒に死んでないの。","maki_nothing.png");
            MessageWindow.Show("桜井 咲", "あ、すると…。","saki_nothing.png");
            MessageWindow.Show("桜井 蒔", "そもそも、その事件の日は梢の葬儀だったの。それで、親戚一同集まってた。","maki_surprised3.png");
            MessageWindow.Show("桜井 蒔", "だけど、途中で楊（やす）叔父さんが乱心を起こして、一家は皆殺し、叔父さんも後で自殺した。","maki_nothing.png");
            MessageWindow.Show("桜井 咲", "…。","saki_uneasy.png");
            MessageWindow.Show("桜井 蒔", "それで、何故か私達の霊は屋敷ごと縛り付けられてしまった。まるでこの土地の「記憶」のように…。","maki_mean.png");
            MessageWindow.Show("桜井 蒔", "みんな次々と怨霊になっていって…今では怨霊化してない霊は私だけ。","maki_nothing.png");
            MessageWindow.Show("桜井 蒔", "本当はこの屋敷も、もう取り壊されてると思うの。だけど咲が見た時みたいに、時々迷い家（まよいが）として蘇るのね。","maki_nothing.png");
            MessageWindow.Show("桜井 蒔", "私達はこうしてここにいる。だから、その場にいなかった梢は囚われずに済んだ。こう考えるのが自然だと思う。","maki_nothing.png");
            MessageWindow.Show("桜井 咲", "そうなんだ…。","saki_uneasy.png");
            MessageWindow.Show("期せずして聞いてしまったが…。");
            MessageWindow.Show("…。");
            GameData.Phase = 14;
            return "Move,Reset";
        }

        /// <summary>
        /// Four-dial lock opened from the device in scene 40. It registers its own click areas and
        /// runs its own loop until the player opens it or goes back.
        /// </summary>
        static string Numeron()
        {
            string tag;
            // The arrays are filled by the using headers, so every dial and counter picture is
            // disposed when the puzzle closes.
            Picture[] digit = new Picture[4];
            Picture[] eat = new Picture[2];
            using (Picture background = new Picture())
            using (digit[0] = new Picture())
            using (digit[1] = new Picture())
            using (digit[2] = new Picture())
            using (digit[3] = new Picture())
            using (eat[0] = new Picture())
            using (eat[1] = new Picture())
            {
                // Replaces scene 40's click areas with the puzzle's own. The "Move,Reset" returned
                // at the end rebuilds that scene's click areas.
                ClickPoint.Clear();
                ClickPoint.Add("戻る", 0.5f, 0.97f, 0.85f, 0.065f, "Back");
                ClickPoint.Add("回す", 0.26f, 0.74f, 0.1f, 0.2f, "one");
                ClickPoint.Add("回す", 0.41f, 0.74f, 0.1f, 0.2f, "ten");
                ClickPoint.Add("回す", 0.55f, 0.74f, 0.1f, 0.2f, "hundred");
                ClickPoint.Add("回す", 0.7f, 0.74f, 0.1f, 0.2f, "thousand");
                ClickPoint.Add("開ける", 0.85f, 0.75f, 0.07f, 0.2f, "open");

                background.height = 1;
                background.Reset("numeron.jpg");

                // Dial values start at 0; eats and bites are the two counters shown above the
                // dials.
                int digit1 = 0, digit2 = 0, digit3 = 0, digit4 = 0, eats = 0, bites = 0;
                digit[0].x = 0.26f;
                digit[0].y = 0.74f;
                digit[0].width = 0.1f;
                digit[0].height = 0.2f;
                digit[0].pictureformat = DirectX.TransparentFormat;
                // Reset receives the digit as text, so the picture shows the number itself.
                digit[0].Reset(digit1.ToString());
                digit[1].x = 0.41f;
                digit[1].y = 0.74f;
                digit[1].width = 0.1f;
                digit[1].height = 0.2f;
                digit[1].pictureformat = DirectX.TransparentFormat;
                digit[1].Reset(digit2.ToString());
                digit[2].x = 0.55f;
                digit[2].y = 0.74f;
                digit[2].width = 0.1f;
                digit[2].height = 0.2f;
                digit[2].pictureformat = DirectX.TransparentFormat;
                digit[2].Reset(digit3.ToString());
                digit[3].x = 0.7f;
                digit[3].y = 0.74f;
                digit[3].width = 0.1f;
                digit[3].height = 0.2f;
                digit[3].pictureformat = DirectX.TransparentFormat;
                digit[3].Reset(digit4.ToString());
                eat[0].x = 0.41f;
                eat[0].y = 0.52f;
                eat[0].width = 0.1f;
                eat[0].height = 0.2f;
                eat[0].pictureformat = DirectX.TransparentFormat;
                eat[0].Reset(eats.ToString());
                eat[1].x = 0.7f;
                eat[1].y = 0.52f;
                eat[1].width = 0.1f;
                eat[1].height = 0.2f;
                eat[1].pictureformat = DirectX.TransparentFormat;
                eat[1].Reset(bites.ToString());
                // Seeded from the tick count, so each opening of the puzzle draws a new code.
                Random random = new Random(Environment.TickCount);
                // Random.Next(1, 9) excludes 9, so each code digit is 1 to 8, and the loops below
                // redraw until all four differ, for example 3, 7, 1, 5. A dial left at 0 or 9
                // never scores.
                int answer1 = random.Next(1, 9);
                int answer2; do { answer2 = random.Next(1, 9); } while (answer2 == answer1);
                int answer3; do { answer3 = random.Next(1, 9); } while (answer3 == answer1 || answer3 == answer2);
                int answer4; do { answer4 = random.Next(1, 9); } while (answer4 == answer1 || answer4 == answer2 || answer4 == answer3);
                // The introduction plays only on the first opening after the battle in this room;
                // Phase 19 skips it later.
                if (GameData.Phase == 18)
                {
                    MessageWindow.Show("桜井 咲", "これ何？","saki_nothing.png");
                    MessageWindow.Show("桜井 蒔", "滑々（ぬめぬめ）した論理的施錠装置の略で、滑論（ぬめろん）だって。父上が作ったの。","maki_nothing.png");
                    MessageWindow.Show("お父さんはカラクリ師か何かだろうか。するとあのカップもお父さんの仕業かな。");
                    MessageWindow.Show("桜井 咲", "滑々って、どこが？","saki_nothing.png");
                    MessageWindow.Show("桜井 蒔", "よくわからない。あんまりこれには触らせてもらえなかったし。","maki_nothing.png");
                    MessageWindow.Show("桜井 咲", "この番号も知らない？","saki_nothing.png");
                    MessageWindow.Show("桜井 蒔", "うん。ただ、番号を覚えるんじゃなくて、上の数字を見て当てるのが正しいみたい。確か…「喰」が４になればいいんだったかな。","maki_nothing.png");
                    MessageWindow.Show("桜井 咲", "ふーん…要は暗証番号じゃなくてパズルね。解けるかな…。","saki_nothing.png");
                    GameData.Phase = 19;
                }

                // Cases that end with continue skip the redraw and recount below. Only the dial
                // cases break out to the redraw.
                tag = "Idle";
                while (Window.While())
                {
                    switch (tag)
                    {
                        // The next Window.While check ends the loop, and the tag is then replaced
                        // with "Move,Reset".
                        case "Back":
                            tag = "Idle";
                            Window.Break();
                            continue;

                        // Waits for any puzzle click area and stores its tag for the switch.
                        case "Idle":
                            while (Window.While())
                            {
                                tag = ClickPoint.Run();
                                if (tag != null) { Window.Break(); }
                                Window.Refresh();
                            }
                            continue;

                        // Opens only when every dial matches its code digit, which is also the
                        // case when eats is 4.
                        case "open":
                            if (digit1 == answer1 && digit2 == answer2 && digit3 == answer3 && digit4 == answer4)
                            {
                                MessageWindow.Show("開いた。中には数冊の本と書類が入っていた。");
                                MessageWindow.Show("桜井 咲", "えーと？「ちゃ○」、「な○よし」―","saki_normal.png");
                                MessageWindow.Show("桜井 咲", "「た○しい幼稚園」、「リ○ン」…。","saki_blue.png");
                                MessageWindow.Show("お父さんの趣味ェ…。");
                                MessageWindow.Show("蒔には見せないほうがよさそうだ。");
                                MessageWindow.Show("桜井 咲", "あ、こっちは？","saki_normal.png");
                                using (Picture pic = new Picture())
                                {
                                    pic.pictureformat = DirectX.TransparentFormat;
                                    pic.width = 0.5f;
                                    pic.Reset("kakeizu.png");
                                    pic.FadeIn(1000);
                                    Wait.Run(1000);
                                    MessageWindow.Show("柾（まさき）以下の家系図のようだ。");
                                    MessageWindow.Show("桜井 咲", "楊（やす）ってこんな字書くんだ…。","saki_nothing.png");
                                    pic.FadeOut(1000);
                                    Wait.Run(1000);
                                }
                                MessageWindow.Show("桜井 蒔", "何が入ってた？","maki_nothing.png");
                                MessageWindow.Show("桜井 咲", "あ、うん、まあ家系図とか、それくらいだね。","saki_sweat.png");
                                MessageWindow.Show("桜井 蒔", "なーんだ…。","maki_nothing.png");
                                MessageWindow.Show("まさかお父さんがここに子供向け雑誌を隠していたとは言えまい。");
                                // Phase 20 unlocks scenes 25 to 27 and arms Enter_Yasu, and
                                // Window.Break ends the puzzle loop.
                                GameData.Phase = 20;
                                Window.Break();
                            }
                            else
                            {
                                MessageWindow.Show("番号が違うようだ。");
                                // A wrong code goes back to waiting without touching the dials or
                                // counters.
                                tag = "Idle";
                            }
                            continue;

                        case "one":
                            // Each click advances a dial by one and wraps 9 to 0.
                            digit1++;
                            if (digit1 == 10) { digit1 = 0; }
                            break;

                        case "ten":
                            digit2++;
                            if (digit2 == 10) { digit2 = 0; }
                            break;

                        case "hundred":
                            digit3++;
                            if (digit3 == 10) { digit3 = 0; }
                            break;

                        case "thousand":
                            digit4++;
                            if (digit4 == 10) { digit4 = 0; }
                            break;
                    }
                    digit[0].Reset(digit1.ToString());
                    digit[1].Reset(digit2.ToString());
                    digit[2].Reset(digit3.ToString());
                    digit[3].Reset(digit4.ToString());
                    // Counts are rebuilt from scratch after every dial change. An "eat" is a dial
                    // equal to the code digit in the same position, and a "bite" is a dial equal
                    // to a code digit in another position. With code 3, 7, 1, 5 and dials 3, 1, 0,
                    // 7, eats is 1 (the first dial) and bites is 2 (the 1 and the 7). Repeated
                    // dials each count, so dials 3, 3, 0, 0 give 1 eat and 1 bite.
                    eats = 0; bites = 0;
                    if (digit1 == answer1) { eats++; } if (digit2 == answer1) { bites++; } if (digit3 == answer1) { bites++; } if (digit4 == answer1) { bites++; }
                    if (digit1 == answer2) { bites++; } if (digit2 == answer2) { eats++; } if (digit3 == answer2) { bites++; } if (digit4 == answer2) { bites++; }
                    if (digit1 == answer3) { bites++; } if (digit2 == answer3) { bites++; } if (digit3 == answer3) { eats++; } if (digit4 == answer3) { bites++; }
                    if (digit1 == answer4) { bites++; } if (digit2 == answer4) { bites++; } if (digit3 == answer4) { bites++; } if (digit4 == answer4) { eats++; }
                    eat[0].Reset(eats.ToString());
                    eat[1].Reset(bites.ToString());
                    tag = "Idle";
                }
                // Any exit from the loop, whether back or solved, rebuilds the current scene.
                tag = "Move,Reset";
            }
            return tag;
        }
    }
}
