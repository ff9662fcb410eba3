/*
 * Runs the pause menu that a right click opens during play. Its pictures go in the "Pause" group
 * so they draw over the map, and the cursor is freed while it is open. A small loop moves through
 * sub-states: the thoughts for the current phase, a floor map with a marker for GameData.Scene,
 * saving, returning to the title screen, and closing the menu. Pause returns "Idle" to resume the
 * map, or "Title" to end the session.
 */
using System;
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
        static string Pause()
        {
            string tag;
            // Menu labels, drawn as text pictures; their indices match the click checks in the
            // Idle state.
            string[] menulist = new string[4] { "呟き", "地図", "保存", "タイトルへ" };
            // Filled by the using headers below, so all menu pictures are disposed when the menu
            // closes.
            Picture[] items = new Picture[menulist.GetLength(0)];

            using (Picture pause = new Picture("Pause"))
            using (items[0] = new Picture("Pause"))
            using (items[1] = new Picture("Pause"))
            using (items[2] = new Picture("Pause"))
            using (items[3] = new Picture("Pause"))
            {
                pause.height = 1;
                pause.Reset("menu.jpg");

                // Stacks the four labels 0.12 apart from y 0.30 down to 0.66.
                for (int i = 0; i < menulist.GetLength(0); i++)
                {
                    items[i].width = 0;
                    items[i].height = 0.1f;
                    switch (i)
                    {
                        case 0: items[i].y = 0.30f; break;
                        case 1: items[i].y = 0.42f; break;
                        case 2: items[i].y = 0.54f; break;
                        case 3: items[i].y = 0.66f; break;
                    }
                    items[i].pictureformat = DirectX.TransparentFormat;
                    items[i].Reset(menulist[i]);
                }

                // Set by a successful save during this opening of the menu only, so returning to
                // the title screen right after saving skips the warning.
                Boolean saved = false;
                // The cursor may leave the window while paused; "Return" locks it again.
                Window.MouseUnLock();
                // The backdrop and every label fade in together, and the single wait below covers
                // them all.
                pause.FadeIn(1000);
                foreach (Picture item in items)
                {
                    item.FadeIn(1000);
                }
                Wait.Run(1000);

                // Highlight picture moved to the y of whichever label is under the cursor.
                using (Picture cursor = new Picture("Pause"))
                {
                    cursor.width =  0;
                    cursor.height = 0.1f;
                    cursor.pictureformat = DirectX.TransparentFormat;
                    cursor.Hide();
                    cursor.Reset("cursor.png");

                    // Every sub-state except "Title" and "Return" sets the tag back to "Idle" when
                    // it finishes.
                    tag = "Idle";
                    while (Window.While())
                    {
                        switch (tag)
                        {
                            // Shows the character's thoughts for the current Phase.
                            case "Tweet":
                                // Phases with no case here, such as 7 and 24, show nothing and go
                                // straight back to Idle.
                                switch (GameData.Phase)
                                {
                                    case 0:
                                        MessageWindow.Show("桜井 咲", "おじさんの家を探してて表札が「桜井」の家に入ったけど、違ったみたい。");
                                        MessageWindow.Show("桜井 咲", "それどころかなんか閉じ込められたみたいだし…どうすればいいんだろう。気味が悪い。");
                                        MessageWindow.Show("桜井 咲", "とりあえずウロウロするしかないかな…。お化けとかいなきゃいいけど…。");
                                        break;
                                    case 1:
                                        MessageWindow.Show("桜井 咲", "閉じ込められた家を探索していたら、床の間で刀を見つけた。");
                                        MessageWindow.Show("桜井 咲", "何となく拾ったけど…どうしようかな…。今のところ使い道がない。");
                                        MessageWindow.Show("桜井 咲", "探索を続けようか…。");
                                        break;
                                    case 2:
                                        MessageWindow.Show("桜井 咲", "蒔という少女の霊に会った。…というか、今もいる。");
                                        MessageWindow.Show("桜井 咲", "苗字も桜井だし、この家の人かな。同い年くらいに見える。私と違って大人しい感じ。");
                                        MessageWindow.Show("桜井 咲", "蒔は無害みたいだけど、話によると人を襲う「怨霊」が居るらしい。");
                                        MessageWindow.Show("桜井 咲", "嫌な話を聞いたなあ…会わなきゃいいけど。");
                                        break;
                                    case 3:
                                        MessageWindow.Show("桜井 咲", "あ…ありのまま、今起こった事を呟くぜ！");
                                        MessageWindow.Show("桜井 咲", "廊下で怨霊と戦った。刀を振り回してたら倒せたみたいだけど…。");
                                        MessageWindow.Show("桜井 咲", "あんなのがごろごろ居るの？ぞっとするなあ…。");
                                        break;
                                    case 4:
                                        MessageWindow.Show("桜井 咲", "さっき倒した怨霊は蒔の叔母さんだったみたい。");
                                        MessageWindow.Show("桜井 咲", "でも蒔はその方が本人も嬉しいって言ってる。怨霊も、成仏できなくて苦しんでるのかなあ。");
                                        MessageWindow.Show("桜井 咲", "蒔は怨霊じゃないけど、成仏できずにいるのは確か。じゃあ…。");
                                        MessageWindow.Show("桜井 咲", "…。");
                                        break;
                                    case 5:
                                        MessageWindow.Show("桜井 咲", "家族皆殺しの事件…。");
                                        MessageWindow.Show("桜井 咲", "気になる気もするけど…訊くのも気の毒だなあ。もっとも、蒔はなんでもなさそうにしてるけど。");
                                        MessageWindow.Show("桜井 咲", "それより、霊を倒すと封印が解けていくなら、またどこかが開いたはず。探してみよう。");
                                        MessageWindow.Show("桜井 咲", "…ということは全ての霊を倒したら…？");
                                        break;
                                    case 6:
                                        MessageWindow.Show("桜井 咲", "戸棚を開けようとしたら、イタズラ防止のために南京錠がかかってた。");
                                        MessageWindow.Show("桜井 咲", "かなり不便そう。蒔の妹の梢ちゃんはとってもやんちゃだったんだね。");
                                        MessageWindow.Show("桜井 咲", "蒔によると番号は刀のあった部屋にあるらしい。見に行ってみよう。");
                                        break;
                                    case 8:
                                        MessageWindow.Show("桜井 咲", "戸棚の鍵は外れたけど、開けようとしたら蒔のお母さんに襲われた。");
                                        MessageWindow.Show("桜井 咲", "さすがは鍵を掛けた張本人、この戸棚に思い入れがあるんだね。何が入ってるんだろう。");
                                        MessageWindow.Show("桜井 咲", "またどこかが入れるようになったのかな。行ってみようか。");
                                        break;
                                    case 9:
                                        MessageWindow.Show("桜井 咲", "蒔の従兄弟の蒼くんが前を横切っていった。");
                                        MessageWindow.Show("桜井 咲", "何かあるのかな…。");
                                        break;
                                    case 10:
                                        MessageWindow.Show("桜井 咲", "廊下の壁に「こっち」と書いてあった。");
                                        MessageWindow.Show("桜井 咲", "矢印の向き的に、目の前にあった木戸のことかな…。");
                                        break;
                                    case 11:
                                        MessageWindow.Show("桜井 咲", "二階の蒔のおじいさんの部屋の鍵を拾った。");
                                        MessageWindow.Show("桜井 咲", "何かあるかどうかは分からないけど、他にすることも無いしなあ。");
                                        break;
                                    case 12:
                                        MessageWindow.Show("桜井 咲", "おじいさんの部屋には大したものは無さげだった。");
                                        MessageWindow.Show("桜井 咲", "うーん…どうしようかな…。実はもう玄関開いてる…とか無いよね…。");
                                        break;
                                    case 13:
                                        MessageWindow.Show("桜井 咲", "おじいさんの霊と戦った。何故か、こちらの攻撃が効かなかった。");
                                        MessageWindow.Show("桜井 咲", "お塩が身代わりになってくれて助かったけど…あれが無かったら…。");
                                        MessageWindow.Show("桜井 咲", "それより、お風呂に何かありそうだ。行こう。");
                                        break;
                                    // Phases 14 and 15 share the same lines.
                                    case 14:
                                    case 15:
                                        MessageWindow.Show("桜井 咲", "子供部屋のドアノブを拾った。梢ちゃんが持ちまわってたみたい。");
                                        MessageWindow.Show("桜井 咲", "それにしても、この屋敷で起こった事件はすごいなあ…。");
                                        MessageWindow.Show("桜井 咲", "結局、成り行きで聞いてしまった。蒔も辛いだろうに。");
                                        break;
                                    case 16:
                                        MessageWindow.Show("桜井 咲", "子供部屋の箪笥に、おもちゃのカップが不自然に置いてあった。");
                                        MessageWindow.Show("桜井 咲", "どうするものだろうか…。");
                                        break;
                                    case 17:
                                        MessageWindow.Show("桜井 咲", "まさかあのカップは回すものだったとは、その発想はなかった。");
                                        MessageWindow.Show("桜井 咲", "なんかの仕掛けが動いた感じがしたけど…どこに繋がってるのだろう。");
                                        MessageWindow.Show("桜井 咲", "見たところ子供部屋には何の変化もない…。");
                                        break;
                                    case 18:
                                        MessageWindow.Show("桜井 咲", "結局あのカップの仕掛けは、真下の部屋の鍵だったみたい。");
                                        MessageWindow.Show("桜井 咲", "入ったらいきなり、お父さんらしき霊が出てきてこんにちは。");
                                        MessageWindow.Show("桜井 咲", "この部屋には箪笥が一つ有るけど、よほど大切な物が入っているのだろうか。");
                                        break;
                                    case 19:
                                        MessageWindow.Show("桜井 咲", "箪笥はなんとパズルでロックされていた。");
                                        MessageWindow.Show("桜井 咲", "「喰」が4になればいいらしいけど…どういう法則なんだろう…。");
                                        MessageWindow.Show("桜井 咲", "めんどいなあ…。");
                                        break;
                                    case 20:
                                        MessageWindow.Show("桜井 咲", "滑論（ぬめろん）の棚には、セキュリティの割に大したものは無かった。");
                                        MessageWindow.Show("桜井 咲", "何だか行き詰まった気持ち。他に行ってない所はあったかな。");
                                        break;
                                    case 21:
                                        MessageWindow.Show("桜井 咲", "北の間に入れるようになってたけど、なぜか血塗れ。");
                                        MessageWindow.Show("桜井 咲", "この部屋で何が有ったのか…考えたくないな。");
                                        break;
                                    case 22:
                                        MessageWindow.Show("桜井 咲", "蒔に謝らなきゃ…。");
                                        break;
                                    case 23:
                                        MessageWindow.Show("桜井 咲", "早く…蒔を探さないと…。");
                                        break;
                                }
                                tag = "Idle";
                                break;

                            // Hides the highlight each frame and shows it again only over a label,
                            // so it disappears when the cursor leaves the menu.
                            case "Idle":
                                while (Window.While())
                                {
                                    cursor.Hide();
                                    foreach (Picture item in items)
                                    {
                                        if (item.Contains(Mouse.PointF)) { cursor.Show(); cursor.y = item.y; }
                                    }
                                    // Each label is tested separately; the first one that matches
                                    // sets the tag and stops the loop.
                                    if (Mouse.LeftClickTrigger)
                                    {
                                        if (items[0].Contains(Mouse.PointF)) { tag = "Tweet"; Window.Break(); }
                                        if (items[1].Contains(Mouse.PointF)) { tag = "Map";Window.Break(); }
                                        if (items[2].Contains(Mouse.PointF)) { tag = "Save";Window.Break(); }
                                        if (items[3].Contains(Mouse.PointF)) { tag = "Title";Window.Break(); }
                                    }
                                    // A right click closes the menu, the same button that opened
                                    // it.
                                    if (Mouse.RightClickTrigger) { tag = "Return"; Window.Break(); }
                                    Window.Refresh();
                                }
                                cursor.Hide();
                                break;

                            // Dims the screen, then shows the floor plan that holds the current
                            // scene with an arrow placed and turned for that scene, and waits for
                            // a left click.
                            case "Map":
                                using (Picture black = new Picture("Pause"))
                                {
                                    using (Picture map = new Picture("Pause"))
                                    {
                                        using (Picture arrow = new Picture("Pause"))
                                        {
                                            black.Reset("Black");
                                            black.FadeIn(1000, 128);
                                            Wait.Run(1000);
                                            map.pictureformat = DirectX.TransparentFormat;

                                            // Scenes 21, 23 and 42 are upstairs; every other scene
                                            // uses the ground-floor plan.
                                            if (GameData.Scene == 21 || GameData.Scene == 23 || GameData.Scene == 42)
                                            {
                                                map.Reset("map2f.png");
                                            }
                                            else
                                            {
                                                map.Reset("map1f.png");
                                            }
                                            map.FadeIn(500);

                                            // Scenes are grouped by the spot they show on the
                                            // plan. Scenes 23 and 40 set only x, so their y stays
                                            // at the new picture's starting value.
                                            arrow.width = 0.03f;
                                            if (GameData.Scene == 1 || GameData.Scene == 2 || GameData.Scene == 3)
                                            {
                                                arrow.x = 0.43f;
                                                arrow.y = 0.83f;
                                            }
                                            else if (GameData.Scene == 4 || GameData.Scene == 5 || GameData.Scene == 6)
                                            {
                                                arrow.x = 0.42f;
                                                arrow.y = 0.25f;

                                            }
                                            else if (GameData.Scene == 7 || GameData.Scene == 8)
                                            {
                                                arrow.x = 0.125f;
                                                arrow.y = 0.25f;
                                            }
                                            else if (GameData.Scene == 9 || GameData.Scene == 10)
                                            {
                                                arrow.x = 0.125f;
                                                arrow.y = 0.81f;
                                            }
                                            else if (GameData.Scene == 11 || GameData.Scene == 12)
                                            {
                                                arrow.x = 0.43f;
                                                arrow.y = 0.55f;
                                            }
                                            else if (GameData.Scene == 13 || GameData.Scene == 14)
                                            {
                                                arrow.x = 0.125f;
                                                arrow.y = 0.55f;
                                            }
                                            else if (GameData.Scene == 15 || GameData.Scene == 16 || GameData.Scene == 43)
                                            {
                                                arrow.x = 0.73f;
                                                arrow.y = 0.25f;
                                            }
                                            else if (GameData.Scene == 17 || GameData.Scene == 18)
                                            {
                                                arrow.x = 0.73f;
                                                arrow.y = 0.53f;
                                            }
                                            else if (GameData.Scene == 19 || GameData.Scene == 20 || GameData.Scene == 35)
                                            {
                                                arrow.x = 0.75f;
                                                arrow.y = 0.8f;
                                            }
                                            else if (GameData.Scene == 22)
                                            {
                                                arrow.x = 0.845f;
                                                arrow.y = 0.7f;
                                            }
                                            else if (GameData.Scene == 23)
                                            {
                                                arrow.x = 0.62f;
                                            }
                                            else if (GameData.Scene == 24 || GameData.Scene == 25 || GameData.Scene == 26 || GameData.Scene == 27)
                                            {
                                                arrow.x = 0.27f;
                                                arrow.y = 0.44f;
                                            }
                                            else if (GameData.Scene == 28 || GameData.Scene == 29 || GameData.Scene == 30 || GameData.Scene == 31)
                                            {
                                                arrow.x = 0.27f;
                                                arrow.y = 0.65f;
                                            }
                                            else if (GameData.Scene == 36 || GameData.Scene == 37 || GameData.Scene == 38 || GameData.Scene == 39)
                                            {
                                                arrow.x = 0.59f;
                                                arrow.y = 0.65f;
                                            }
                                            else if (GameData.Scene == 40)
                                            {
                                                arrow.x = 0.62f;
                                            }
                                            else if (GameData.Scene == 32)
                                            {
                                                arrow.x = 0.845f;
                                                arrow.y = 0.52f;
                                            }
                                            else if (GameData.Scene == 41)
                                            {
                                                arrow.x = 0.845f;
                                                arrow.y = 0.38f;
                                            }
                                            else if (GameData.Scene == 42)
                                            {
                                                arrow.x = 0.75f;
                                                arrow.y = 0.39f;
                                            }
                                            else if (GameData.Scene == 33 || GameData.Scene == 34)
                                            {
                                                arrow.x = 0.845f;
                                                arrow.y = 0.23f;
                                            }
                                            // Each scene number belongs to at most one direction
                                            // list. Any scene in none of them, for example 5, gets
                                            // the down arrow.
                                            arrow.pictureformat = DirectX.TransparentFormat;

                                            if (GameData.Scene == 1 || GameData.Scene == 4 || GameData.Scene == 15 || GameData.Scene == 20 || GameData.Scene == 25 || GameData.Scene == 29 || GameData.Scene == 37 || GameData.Scene == 42)
                                            {
                                                arrow.Reset("arrowleft.png");
                                            }
                                            else if (GameData.Scene == 2 || GameData.Scene == 6 || GameData.Scene == 7 || GameData.Scene == 10 || GameData.Scene == 24 || GameData.Scene == 28 || GameData.Scene == 33 || GameData.Scene == 36 || GameData.Scene == 43)
                                            {
                                                arrow.Reset("arrowright.png");
                                            }
                                            else if (GameData.Scene == 3 || GameData.Scene == 9 || GameData.Scene == 11 || GameData.Scene == 13 || GameData.Scene == 17 || GameData.Scene == 19 || GameData.Scene == 22 || GameData.Scene == 27 || GameData.Scene == 31 || GameData.Scene == 32 || GameData.Scene == 39 || GameData.Scene == 40)
                                            {
                                                arrow.Reset("arrowup.png");
                                            }
                                            else
                                            {
                                                arrow.Reset("arrowdown.png");
                                            }
                                            // The wait lets the plan fade in before clicks are
                                            // read.
                                            Wait.Run(500);
                                            while (Window.While())
                                            {
                                                if (Mouse.LeftClickTrigger)
                                                {
                                                    Window.Break();
                                                }
                                                Window.Refresh();
                                            }
                                            // The arrow, plan and dimming layer fade out together,
                                            // with the dimming layer using the same extra argument
                                            // as its fade in.
                                            arrow.FadeOut(1000);
                                            map.FadeOut(1000);
                                            black.FadeOut(1000, 128);
                                            Wait.Run(1000);
                                        }
                                    }
                                }
                                tag = "Idle";
                                break;

                            // Saving overwrites Data\Game.sav with everything in GameData,
                            // including the current Scene and Phase.
                            case "Save":
                                if (MessageWindow.Ask("システム", "上書きして保存します。宜しいですか？"))
                                {
                                    GameData.Save();
                                    saved = true;
                                    MessageWindow.Show("システム", "保存が完了しました。");
                                }
                                tag = "Idle";
                                break;

                            // Progress lives only in GameData, and Title's new or load choice
                            // reloads it from the file, so leaving unsaved discards everything
                            // since the last save.
                            case "Title":
                                if (saved || (MessageWindow.Ask("システム", "保存せずに戻ると今回の進行は失われます。宜しいですか？")))
                                {
                                    using (Picture pic = new Picture("Pause"))
                                    {
                                        pic.Reset("Black");
                                        pic.FadeIn(2000);
                                        Wait.Run(2000);
                                        // The tag stays "Title", so Pause returns it and Map's
                                        // "Title" case ends the session.
                                        Window.Break();
                                    }
                                }
                                else
                                {
                                    tag = "Idle";
                                }
                                break;
                            // Fades the menu out, confines the cursor again and returns "Idle", so
                            // Map goes straight back to waiting on the current click areas.
                            case "Return":
                                pause.FadeOut(1000);
                                foreach (Picture item in items)
                                {
                                    item.FadeOut(1000);
                                }
                                Window.MouseLock();
                                Wait.Run(1000);
                                tag = "Idle";
                                Window.Break();
                                break;
                        }
                    }
                }
            }
            return tag;
        }
    }
}
