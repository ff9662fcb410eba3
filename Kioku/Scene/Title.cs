/*
 * Shows the title menu with its music and returns the tag Main runs next: "Map" to play, or "End"
 * to quit. A new game first reloads the save, so Cleared decides which difficulties are offered.
 * Reset then clears progress while keeping Cleared, and Hard is set from the player's answers.
 * Loading keeps the saved progress, so Map resumes at GameData.Scene. One extra area outside the
 * menu opens a web page in the browser found in the registry.
 */
using System;
using System.Drawing;
using System.Data;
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
        static string Title()
        {
            Mouse.Hide();
            string tag = "Idle";

            // Labels are drawn as text pictures, and their indices match the click checks in the
            // Idle state.
            string[] menulist = new string[3] { "新規", "ロード", "終了" };
            Picture[] items = new Picture[menulist.GetLength(0)];

            using (Picture title = new Picture())
            using (items[0] = new Picture())
            using (items[1] = new Picture())
            using (items[2] = new Picture())
            {
                using (MP3 mp3 = new MP3("kioku.mp3", true))
                {
                    title.height = 1f;
                    title.Reset("title.jpg");

                    // Stacks the three labels 0.14 apart from y 0.63 down to 0.91.
                    for (int i = 0; i < menulist.GetLength(0); i++)
                    {
                        items[i].width = 0;
                        items[i].height = 0.1f;
                        switch (i)
                        {
                            case 0: items[i].y = 0.63f; break;
                            case 1: items[i].y = 0.77f; break;
                            case 2: items[i].y = 0.91f; break;
                        }
                        items[i].pictureformat = DirectX.TransparentFormat;
                        items[i].Reset(menulist[i]);
                    }

                    // The music starts as the black cover fades off the title image.
                    using(Picture black = new Picture())
                    {
                        black.Reset("Black");
                        mp3.Play();
                        black.FadeOut(2000);
                        Wait.Run(2000);
                    }

                    using(Picture cursor = new Picture())
                    {
                        cursor.width = 0;
                        cursor.height = 0.1f;
                        cursor.pictureformat = DirectX.TransparentFormat;
                        cursor.Hide();
                        cursor.Reset("cursor.png");
                        // The control hints show only once; SystemData.Save in Dest stores the
                        // cleared flag.
                        if (SystemData.firstplay)
                        {
                            MessageWindow.Show("システム", "このゲームでは、操作は全てマウスで行います。\n左クリックで進みます。");
                            MessageWindow.Show("システム", "マウス移動でカーソルを動かします。");
                            SystemData.firstplay = false;
                        }
                        Mouse.Show();

                        while (Window.While())
                        {
                            switch (tag)
                            {
                                // The highlight follows the label under the cursor. A left click
                                // is tested in the order new game, load, quit, then the extra
                                // area.
                                case "Idle":
                                    while (Window.While())
                                    {
                                        cursor.Hide();
                                        foreach (Picture item in items)
                                        {
                                            if (item.Contains(Mouse.PointF)) { cursor.Show(); cursor.y = item.y; }
                                        }
                                        if (Mouse.LeftClickTrigger)
                                        {
                                            if (items[0].Contains(Mouse.PointF)) { tag = "NewGame"; Window.Break(); }
                                            else if (items[1].Contains(Mouse.PointF)) { tag = "LoadGame"; Window.Break(); }
                                            else if (items[2].Contains(Mouse.PointF)) { tag = "End"; Window.Break(); }
                                            else if (Window.Contains(0.095f, 0.9f, 0.17f, 0.18f, Mouse.PointF.X, Mouse.PointF.Y))
                                            {
                                                tag = "RenneTia News"; Window.Break();
                                            }
                                        }
                                        Window.Refresh();
                                    }
                                    break;

                                // Reads the default value of the http open command in the registry
                                // to find the browser. A value starting with a quote yields the
                                // text up to the next quote, so a quoted path followed by
                                // arguments gives just that path. An unquoted value is cut at its
                                // first space. Any exception is logged and reported in a message.
                                case "RenneTia News":
                                    if (MessageWindow.Ask("システム", "RenneTia公式サイト(http://rennetia.example/)へ接続します。宜しいですか？"))
                                    {
                                        try
                                        {
                                            string location = "";
                                            // Get default browser's path from reg 
                                            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command");
                                            if (regKey != null)
                                            {
                                                string temp = (string)regKey.GetValue("");
                                                if (temp != null)
                                                {
                                                    temp = temp.Trim();
                                                    if (temp.Length > 0)
                                                    {
                                                        if (temp[0] == '\"')
                                                        {
                                                            int idx = temp.IndexOf('\"', 1);
                                                            if (idx != -1)
                                                            {
                                                                location = temp.Substring(1, idx - 1);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            int idx = temp.IndexOf(' ');
                                                            if (idx != -1)
                                                            {
                                                                location = temp.Substring(0, idx);
                                                            }
                                                            else
                                                            {
                                                                location = temp;
                                                            }
                                                        }
                                                    }
                                                }
                                                regKey.Close();
                                            }
                                            System.Diagnostics.Process.Start(location, "http://rennetia.example/");
                                            MessageWindow.Show("システム", "ブラウザを起動しました。表示されるまで暫くお待ちください。");
                                        }
                                        catch (Exception ex)
                                        {
                                            Logger.Log(ex.ToString());
                                            MessageWindow.Show("システム", "ブラウザの起動に失敗しました。RenneTiaまで一言ご連絡頂ければ幸いです。");
                                        }
                                    }
                                    tag = "Idle";
                                    break;

                                // Loads first, so a new game sees the unlocks saved by earlier
                                // endings.
                                case "NewGame":
                                    GameData.Load();
                                    // A save left at Phase 24 on Hard 1 while Cleared is still 1
                                    // is promoted to Cleared 2 and saved, so that difficulty's
                                    // unlock is not lost.
                                    if (GameData.Cleared == 1 && (GameData.Hard == 1) && (GameData.Phase == 24))
                                    {
                                        GameData.Cleared = 2;
                                        GameData.Save();
                                    }
                                    // Cleared 0 starts the easy mode at once. Cleared 1 asks about
                                    // Hard 1 and then the easy mode, and Cleared 2 first asks
                                    // about Hard 2. Declining every question returns to Idle
                                    // without starting.
                                    switch (GameData.Cleared)
                                    {
                                        case 0:
                                            GameData.Reset();
                                            // Reset keeps Cleared and leaves Hard at 0, so this is
                                            // the easy mode.
                                            tag = "Map"; Window.Break(); break;
                                        case 1:
                                            if (MessageWindow.Ask("システム", "難易度「ハード」でプレイしますか？"))
                                            {
                                                GameData.Reset();
                                                GameData.Hard = 1;
                                                tag = "Map"; Window.Break(); break;
                                            }
                                            else if (MessageWindow.Ask("システム", "難易度「イージー」でプレイしますか？"))
                                            {
                                                GameData.Reset();
                                                tag = "Map"; Window.Break(); break;
                                            }
                                            else { tag = "Idle"; break; }
                                        case 2:
                                            if (MessageWindow.Ask("システム", "難易度「鬼畜」でプレイしますか？"))
                                            {
                                                GameData.Reset();
                                                GameData.Hard = 2;
                                                tag = "Map"; Window.Break(); break;
                                            }
                                            else if (MessageWindow.Ask("システム", "難易度「ハード」でプレイしますか？"))
                                            {
                                                GameData.Reset();
                                                GameData.Hard = 1;
                                                tag = "Map"; Window.Break(); break;
                                            }
                                            else if (MessageWindow.Ask("システム", "難易度「イージー」でプレイしますか？"))
                                            {
                                                GameData.Reset();
                                                tag = "Map"; Window.Break(); break;
                                            }
                                            else { tag = "Idle"; break; }
                                    }
                                    break;

                                // With no save file, Load resets everything to 0, so Map plays the
                                // intro as for a new game.
                                case "LoadGame":
                                    GameData.Load();
                                    // A save from the ending (Phase 24) replays Ending only if the
                                    // player agrees; otherwise the menu stays open.
                                    if (GameData.Phase == 24) { if (MessageWindow.Ask("システム", "エンディングを再生しますか？")) { tag = "Map"; Window.Break(); } else { tag = "Idle"; } }
                                    else { tag = "Map"; Window.Break(); }
                                    break;

                                // Window.Break ends the menu loop with "End" still in the tag,
                                // which Main uses to stop the game.
                                case "End": Window.Break(); break;
                            }
                        }
                    }

                    // Fades to black on every exit before the music is disposed.
                    using (Picture black = new Picture())
                    {
                        black.Reset("Black");
                        black.FadeIn(2000);
                        Wait.Run(2000);
                    }
                }
            }


            return tag;
        }
    }
}
