/*
 * Runs a play session. A new game (Scene 0) first plays the scripted intro, while a loaded game
 * jumps straight to its saved location. Both then enter a dispatch loop that calls one handler per
 * tag. Each handler returns the next tag, so control moves between Move, the events, battles, the
 * pause menu and the ending through tag strings alone. The map background and the map track are
 * created once here and passed to the handlers that change or pause them.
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
        static string Map()
        {
            // The shadow overlay stays on during play. The intro hides it for the outdoor view and
            // shows it again, and it is hidden at the end of this method.
            Shadow.Show();
            // Created first in the default group, so every picture that a later handler creates in
            // that group is drawn over it.
            using (Picture background = new Picture())
            {
                // Map music. Battles and the ending receive it so they can stop it and restart it.
                using (MP3 mp3 = new MP3("bgm1.mp3", true))
                {
                    background.height = 1f;

                    string tag;
                    // Reset zeroes Scene, and Move only ever stores scene numbers parsed from its
                    // tags, so 0 marks a game that has not yet passed the intro.
                    if (GameData.Scene == 0)
                    {
                        background.Reset("19.jpg");
                        using (Picture pic = new Picture())
                        {
                            pic.Reset("Black");
                            // The cursor is hidden during the scripted part and shown only when
                            // the player has to click.
                            Mouse.Hide();
                            pic.FadeOut(2000);
                            Wait.Run(2000);
                        }
                        MessageWindow.Show("桜井 咲", "どうしよう…。","saki_uneasy.png");
                        MessageWindow.Show("桜井 咲（さくらい　さき）はとある日本家屋の中に居た。");
                        using (Picture pic = new Picture())
                        {
                            pic.Reset("Black");
                            pic.FadeIn(2000);
                            Wait.Run(2000);
                            background.Reset("00.jpg");
                            Shadow.Hide();
                            pic.FadeOut(2000);
                            Wait.Run(2000);
                        }
                        MessageWindow.Show("数分前のことである。咲は用があって親戚の家に向かっていた。");
                        MessageWindow.Show("一人で行った事はなかったが、遠い昔に来た覚えが有り、住所も分かっていた。");
                        MessageWindow.Show("そして今、それらしき場所に「桜井」という表札の家を見つけた。");
                        MessageWindow.Show("桜井 咲", "この家だったかな？", "saki_normal.png");
                        MessageWindow.Show("インターホンに応答は無かったが、玄関が少し開いていた。咲は少々不思議に思いながら入ってみた。");
                        MessageWindow.Show("システム", "このメッセージの後、カーソルを玄関に合わせて下さい。「中へ」と表示されたらクリックして下さい。");
                        Mouse.Show();
                        // Any non-null result from ClickPoint.Run ends the wait below, so the
                        // "Clicked" tag itself is never dispatched.
                        ClickPoint.Add("中へ", 0.4f, 0.7f, 0.1f, 0.15f, "Clicked");
                        while (Window.While())
                        {
                            if (ClickPoint.Run() != null)
                            {
                                Window.Break();
                            }
                            Window.Refresh();
                        }
                        // Clears the entrance click area before the cutscene goes on.
                        ClickPoint.Clear();
                        Mouse.Hide();
                        using (Picture pic = new Picture())
                        {
                            pic.Reset("Black");
                            pic.FadeIn(2000);
                            Wait.Run(2000);
                            Shadow.Show();
                            background.Reset("19.jpg");
                            pic.FadeOut(2000);
                            Wait.Run(2000);
                        }
                        MessageWindow.Show("桜井 咲", "…？","saki_at_a_loss.png");
                        MessageWindow.Show("屋敷の中は異様に暗かった。咲は懐中電灯を取り出した。百均で買った、頼りないものだった。");
                        MessageWindow.Show("桜井 咲", "誰かいらっしゃい…ませんよね…？","saki_at_a_loss.png");
                        MessageWindow.Show("返事はなかった。");
                        MessageWindow.Show("桜井 咲", "絶対違うよね。戻ろっと。","saki_normal.png");
                        using (MP3 door = new MP3("door.mp3", false))
                        {
                            door.PlaySync();
                        }
                        background.Reset("35.jpg");
                        MessageWindow.Show("桜井 咲", "！？","saki_surprised.png");
                        MessageWindow.Show("玄関がひとりでに閉まった。");
                        MessageWindow.Show("咲は恐る恐る手を掛けた。");
                        // The rattling sound plays while the lines show and ends when the using
                        // block disposes it.
                        using (MP3 door = new MP3("gatyagatya.mp3", false))
                        {
                            door.Play();
                            MessageWindow.Show("桜井 咲", "ふん！","saki_fight.png");
                            MessageWindow.Show("さっきまで普通に開いていた扉は、びくともしなくなっていた。");
                            MessageWindow.Show("桜井 咲", "嘘でしょ…。","saki_at_a_loss.png");
                        }
                        // The map track starts only after the door has locked.
                        mp3.Play();
                        background.Reset("19.jpg");
                        MessageWindow.Show("桜井 咲", "…。","saki_uneasy.png");
                        MessageWindow.Show("桜井 咲", "どうしよう…。","saki_uneasy.png");
                        MessageWindow.Show("システム", "あなたは一人、廃屋の中に閉じ込められてしまいました。屋敷を探索し、脱出する方法を見つけて下さい。");
                        MessageWindow.Show("システム", "・先程と同じく行動をクリックして進めます。\n・画面端にも移動行動があるのでご注意下さい。\n・右クリックでポーズ画面を開きます。");
                        MessageWindow.Show("システム", "・ゲーム中、マウスは画面から出られません。ポーズ画面を開くと、出られるようになります。");
                        Mouse.Show();
                        // Keeps the cursor inside the window during play. The pause menu releases
                        // it and locks it again on return.
                        Window.MouseLock();
                        // Scene 0 differs from 19, so this first Move records 19 as the current
                        // location.
                        tag = "Move,19";
                    }
                    else
                    {
                        mp3.Play();
                        Window.MouseLock();
                        // Move reads the saved Scene, so a loaded game resumes where it was saved.
                        tag = "Move,Reset";
                    }

                    // Only the part before the comma picks the handler. Handlers that need the
                    // parameter, such as Move, Amado and Message, receive the whole tag.
                    while (Window.While())
                    {
                        switch (GetState(tag))
                        {
                            case "Move": tag = Move(tag, background); break;
                            case "Ending": tag = Ending(mp3, background); break;
                            case "Maki_Battle": tag = Maki_Battle(mp3);  break;
                            case "Masaki_Battle_2": tag = Masaki_Battle_2(mp3); break;
                            case "Pause": tag = Pause(); break;
                            case "Yasu_Battle": tag = Yasu_Battle(mp3); break;
                            case "Enter_Yasu": tag = Enter_Yasu(); break;
                            case "Shigeru_Battle": tag = Shigeru_Battle(mp3); break;
                            case "Tansu_Kodomo": tag = Tansu_Kodomo(); break;
                            case "Enter_Kodomo": tag = Enter_Kodomo(); break;
                            case "Hand": tag = Hand(); break;
                            case "Nob": tag = Nob(); break;
                            case "Masaki_Battle_1": tag = Masaki_Battle_1(mp3); break;
                            case "Aburidashi": tag = Aburidashi(); break;
                            case "Tansu_Masaki": tag = Tansu_Masaki(); break;
                            case "Enter_Masaki": tag = Enter_Masaki(); break;
                            case "Sou_Battle": tag = Sou_Battle(mp3); break;
                            case "SouMessage": tag = SouMessage(); break;
                            case "Meet_Sou": tag = Meet_Sou(); break;
                            case "Numeron": tag = Numeron(); break;
                            case "Enter": tag = Enter(); break;
                            // Waits for a click area to return its tag, or for a right click,
                            // which opens the pause menu. Window.Refresh keeps the frame drawn
                            // while the loop waits.
                            case "Idle":
                                while (Window.While())
                                {
                                    tag = ClickPoint.Run();
                                    if (Mouse.RightClickTrigger) { tag = "Pause"; }
                                    if (tag != null) { Window.Break(); }
                                    Window.Refresh();
                                }
                                break;
                            case "Salt": tag = Salt(); break;
                            case "ThirdBattle": tag = ThirdBattle(mp3); break;
                            case "Nankinjou": tag = Nankinjou(); break;
                            case "Amado": tag = Amado(tag); break;
                            case "Katana": tag = Katana(); break;
                            case "SecondBattle": tag = SecondBattle(mp3); break;
                            case "FirstBattle": tag = FirstBattle(mp3); break;
                            case "Message": tag = Message(tag); break;
                            case "WindowGhost": tag = WindowGhost(); break;
                            case "Meet_Maki": tag = Meet_Maki(); break;
                            case "Hole": tag = Hole(); break;
                            // Reached when a battle is lost or the pause menu confirms a return;
                            // Window.Break ends the dispatch loop.
                            case "Title": Window.Break(); break;
                        }
                    }
                }
            }

            // Leaves no map click areas behind for the title screen.
            ClickPoint.Clear();
            Shadow.Hide();
            return "Title";
        }
    }
}
