/*
 * Runs a point-and-click horror adventure. Main drives a string-keyed state machine through the
 * opening, the title menu and the house map, and each stage method returns the name of the next
 * stage. The Map loop moves between numbered scene images and registers clickable regions through
 * ClickPoint; the result strings of those regions, such as "Move/12" or "Message/...", become the
 * next state. Scripted events and battles fire when GameData.Phase reaches set values as certain
 * scenes are entered. GameData keeps all persistent progress in one eleven-integer array that is
 * saved to and loaded from a file, and the nested Picture class sorts every drawable into named
 * draw groups so pause overlays draw after the main panel. Init must run before any Picture is
 * built, and the story only moves forward as each event stores the next Phase.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Resources;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;

//-----------------------------------------------------------------------
namespace Kioku
{
    //-----------------------------------------------------------------------
    // アプリケーション
    //-----------------------------------------------------------------------
    class Program
    {
        //-----------------------------------------------------------------------
        //描画用変数
        //-----------------------------------------------------------------------
        //ゲームデータ
        //	シーン
        //	雨戸 ‥ 0 未操作 1 開かなかった 2 蹴った
        //	窓の霊
        //	フェーズ
        //	クリア　‥ 0 無し 1 一周した 2 二周した
        //	簞笥 ‥ 0 操作なし 1 白紙入手 2 アブリダシ済み 3 コップ回転済み
        //	歩数
        //	難易度 ‥ 0 簡単 1 難しい 2 とても難しい
        //	穴 ‥ 0 未確認 1 覗ける 2 覗いた
        //	塩
        //	トイレの声
        class GameData
        {
            /// <summary>
            /// Every persistent progress value lives in this one eleven-slot array, and each
            /// property below is only a fixed index into it. Save and Load stream the slots in
            /// index order, so a property's index decides where its value sits in the file, not its
            /// place in the class. Cleared uses slot 9 and Hard uses slot 10 although they are
            /// declared among the others. Changing the array length or any index makes existing
            /// save files load into the wrong fields or fail to load.
            /// </summary>
            static int[] values = new int[11];

            /// <summary>
            /// Writes the array as eleven Int32 values with BinaryWriter, four little-endian bytes
            /// each, so a complete file is 44 bytes. FileMode.Create replaces any earlier file. The
            /// path is relative to the working directory and nothing here catches I/O errors, so a
            /// missing Data folder or a locked file throws to the caller; every caller in this
            /// program runs inside Main's try, whose catch logs the error.
            /// </summary>
            public static void Save()
            {
                using (var fs = new FileStream("Data\\Game.sav", FileMode.Create))
                using (var w = new BinaryWriter(fs))
                    foreach (var value in values)
                        w.Write(value);
            }

            /// <summary>
            /// Starts a fresh record but keeps the count of completed playthroughs: Cleared is read
            /// first, every slot is zeroed, then Cleared is written back. A caller that wants a
            /// fully empty record, as Load does after a failure, must zero Cleared before calling
            /// this.
            /// </summary>
            public static void Reset()
            {
                var cleared = Cleared;
                for (var i = 0; i < values.GetLength(0); i++) values[i] = 0;
                Cleared = cleared;
            }

            /// <summary>
            /// Fills the array from the save file in slot order. Any exception drops into the
            /// catch, which leaves every slot at zero; this covers a missing file and a file
            /// shorter than 44 bytes, where BinaryReader throws at the end of the stream. Scene 0
            /// then makes Map play the introduction. A file longer than 44 bytes loads its first
            /// eleven values and ignores the rest.
            /// </summary>
            public static void Load()
            {
                Logger.Log("GameData");
                try
                {
                    // A failure partway through the read can leave some slots already overwritten,
                    // which is why the catch resets them all instead of relying on their earlier
                    // contents.
                    using (var fs = new FileStream("Data\\Game.sav", FileMode.Open))
                    using (var r = new BinaryReader(fs))
                        for (var i = 0; i < values.GetLength(0); i++) values[i] = r.ReadInt32();
                }
                catch
                {
                    // Cleared is zeroed before Reset because Reset preserves it; together the two
                    // lines clear all eleven slots.
                    Cleared = 0;
                    Reset();
                    Logger.Log("セーブデータが無い為デフォルト設定で起動します");
                }
                Logger.Log("");
            }

            /// <summary>
            /// Number of the scene shown now. Map loads the image named by this number in two
            /// digits, so Scene 6 shows "06.jpg"; 0 means no room has been entered in this record
            /// and the introduction runs.
            /// </summary>
            public static int Scene { get { return values[0]; } set { values[0] = value; } }
            /// <summary>
            /// Shutter progress, read only by the "Amado" state and by the shutter click point's
            /// label, which reads "Smash" while the value is 1.
            /// </summary>
            public static int Amado { get { return values[1]; } set { values[1] = value; } }
            /// <summary>
            /// Set to 1 by the "WindowGhost" state; scene 18 starts that event only while this is
            /// 0, so it plays once per record.
            /// </summary>
            public static int Windowghost { get { return values[2]; } set { values[2] = value; } }
            /// <summary>
            /// Story progress from 0 to 24. Each scripted state stores the next value, and the Move
            /// step in Map compares Phase with fixed numbers to unlock doors and trigger events, so
            /// the values form one forward sequence. 24 marks a finished story, and the title menu
            /// asks before continuing such a save.
            /// </summary>
            public static int Phase { get { return values[3]; } set { values[3] = value; } }
            /// <summary>
            /// Number of completed playthroughs, 0 to 2, which decides the difficulties offered
            /// under New game; Reset keeps it.
            /// </summary>
            public static int Cleared { get { return values[9]; } set { values[9] = value; } }
            /// <summary>
            /// Paper puzzle progress from 0 to 3: the "Tansu_Masaki" state sets 1, "Aburidashi"
            /// sets 2 and "Tansu_Kodomo" sets 3. The stove and chest click points choose their
            /// result from this value.
            /// </summary>
            public static int Tansu_Masaki { get { return values[4]; } set { values[4] = value; } }
            /// <summary>
            /// Counts real scene changes made while Phase is 1; Map starts the "Meet_Maki" event
            /// when it reaches 10, and "Katana" sets it back to 0.
            /// </summary>
            public static int Step { get { return values[5]; } set { values[5] = value; } }
            /// <summary>
            /// Difficulty 0, 1 or 2, chosen under New game. Every battle reads it to pick the
            /// enemy's numbers and Ghost.Type, and the ending reads it to choose which ending
            /// plays.
            /// </summary>
            public static int Hard { get { return values[10]; } set { values[10] = value; } }
            /// <summary>
            /// State of the wall hole in scene 2: 0 not yet clicked, 1 after the first click offers
            /// a look, 2 after the scare. At 2 the click point shows only a refusal message.
            /// </summary>
            public static int Hole { get { return values[6]; } set { values[6] = value; } }
            /// <summary>
            /// Set to 1 by the "Salt" state; "Masaki_Battle_1" reads it to choose between a
            /// scripted survival and a return to the title.
            /// </summary>
            public static int Salt { get { return values[7]; } set { values[7] = value; } }
            /// <summary>
            /// Set to 1 the first time scene 32 is built, so its sound plays only once per record.
            /// </summary>
            public static int Uwaan { get { return values[8]; } set { values[8] = value; } }
        }

        //描画物
        class Picture : Kioku.Picture
        {
            /// <summary>
            /// Maps each draw-group name to the ArrayList of Picture objects drawn in that group; a
            /// picture joins a list in its constructor and leaves it in Dispose.
            /// </summary>
            static System.Collections.Hashtable pictures = new System.Collections.Hashtable();
            /// <summary>
            /// Group names in the order Init registered them; this order is the order in which the
            /// groups are drawn, and the first name becomes the default group.
            /// </summary>
            static System.Collections.ArrayList names = new System.Collections.ArrayList();
            /// <summary>
            /// Index into names of the group that the next handler call draws; it runs from 0 to
            /// names.Count - 1 and wraps back to 0.
            /// </summary>
            static int count = 0;
            /// <summary>
            /// Group used by the parameterless constructor; null until Init has run once.
            /// </summary>
            static string defaultname;

            /// <summary>
            /// Registers a new draw group and hooks one more Window_Components handler for it. The
            /// handler draws one group per call, so registering two groups hooks it twice, and one
            /// raise of Window.Components then runs it twice, drawing "Program" and then "Pause".
            /// Registering the same name twice makes Hashtable.Add throw ArgumentException. Init
            /// must run before the first Picture is constructed, because the constructors look
            /// their group up by name.
            /// </summary>
            public static void Init(string name)
            {
                pictures.Add(name, new System.Collections.ArrayList());
                names.Add(name);
                // Only the first registration sets the default; in this program that is "Program".
                if (names.Count == 1) defaultname = name;
                Window.Components += new EventHandler(Window_Components);
            }

            /// <summary>
            /// Adds the new picture to the default group. Before any Init, defaultname is null and
            /// the Hashtable indexer throws for a null key.
            /// </summary>
            public Picture()
            {
                ((System.Collections.ArrayList)pictures[defaultname]).Add(this);
            }

            /// <summary>
            /// Adds the picture to a named group; the pause menu, the map overlay and the hole
            /// scare use "Pause" so they draw after the main panel. An unregistered name yields
            /// null from the Hashtable, and the Add call then throws a NullReferenceException.
            /// </summary>
            public Picture(string name)
            {
                ((System.Collections.ArrayList)pictures[name]).Add(this);
            }

            /// <summary>
            /// Draws every picture of the group at position count, in the order the pictures joined
            /// it, then advances count. A picture constructed later, such as a black fade panel, is
            /// therefore drawn over the earlier ones in the same group. With two groups and two
            /// hooked handlers, each raise draws names[0] and then names[1].
            /// </summary>
            static void Window_Components(object sender, EventArgs e)
            {
                foreach (Picture picture in (System.Collections.ArrayList)pictures[names[count]])
                    picture.Draw();
                // Pre-increment, then compare: with two groups, count goes from 0 to 1, then from
                // 1 to 2, which equals names.Count and wraps to 0.
                if (++count == names.Count) count = 0;
            }

            /// <summary>
            /// Runs the base cleanup, then removes this picture from the first group list that
            /// holds it. A constructor adds a picture to exactly one group, so stopping at the
            /// first match removes it fully; a using block therefore also stops it from being
            /// drawn.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();
                foreach (string name in names)
                    if (((System.Collections.ArrayList)pictures[name]).Contains(this))
                    {
                        ((System.Collections.ArrayList)pictures[name]).Remove(this);
                        break;
                    }
            }
        }

        //-----------------------------------------------------------------------
        // メイン
        //-----------------------------------------------------------------------
        static void Main()
        {
            //例外補足
            try
            {
                // Init must finish before any stage runs, because every stage builds Picture
                // objects that need the draw groups registered there.
                Init();

                //ゲームループ
                var state = "Opening";
                // Each stage method runs its own inner loops and returns the next state's name;
                // this loop only dispatches. Throughout the file, each Window.Break is followed by
                // the While check of the loop it is meant to end, while enclosing loops keep
                // calling While afterwards.
                while (Window.While())
                    switch (state)
                    {
                        case "Opening": state = Opening(); break;
                        case "Title": state = Title(); break;
                        case "Map": state = Map(); break;
                        // Title returns "End" for its Quit entry; the Break here makes the next
                        // While check end this loop, and Dest follows.
                        case "End": Window.Break(); break;
                    }
            }
            catch (Exception e) { Logger.Log(e.ToString()); }

            // Dest runs after a normal exit and after a logged exception alike, because the catch
            // does not rethrow.
            Dest();
        }

        /// <summary>
        /// Returns the verb before the first '/', so "Move/12" gives "Move". A plain state such as
        /// "Idle" comes back unchanged, because Split returns the whole string as its only element.
        /// </summary>
        static string GetState(string str)
        {
            return str.Split('/')[0];
        }

        /// <summary>
        /// Returns the text between the first and second '/', so "Move/12" gives "12" and
        /// "Message/It won't open." gives the sentence. A state with no slash makes index 1 out of
        /// range, so only the Move and Message handlers call this, and their states always carry a
        /// parameter. A message that contained a slash would be cut at it.
        /// </summary>
        static string GetParam(string str)
        {
            return str.Split('/')[1];
        }

        //-----------------------------------------------------------------------
        // ゲーム初期化
        //-----------------------------------------------------------------------
        static void Init()
        {
            // The splash stays up while archives are opened and the DirectX check runs; it closes
            // only once the window and the first DirectX stage exist.
            Splash.Show();
            ArchiveManager.Init();
            // Check receives the window size and the windowed flag by ref, so it can change them
            // before Window.Init creates the window with those values.
            DirectX.Check(ref SystemData.windowsize, ref SystemData.windowed);
            Window.Init("Memory", SystemData.windowsize, SystemData.windowed);
            // Init1 needs the created form, so it must follow Window.Init; Init2 runs last, after
            // every graphics user below has been initialised.
            DirectX.Init1(Window.Form);
            Splash.Close();

            // プログラムが使用する画像の初期化
            // メインパネル
            // 一時停止
            Picture.Init("Program");
            Ghost.Init();
            ClickPoint.Init();
            Shadow.Init();
            Picture.Init("Pause");

            MessageWindow.Init();
            DialogWindow.Init();
            Mouse.Init(512);

            DirectX.Init2();
        }

        //-----------------------------------------------------------------------
        // 終了処理
        //-----------------------------------------------------------------------
        static void Dest()
        {
            // SystemData is saved first, while the window still exists. The SystemData fields this
            // file uses are the window size, the windowed flag and firstplay.
            SystemData.Save();
            Window.Dispose();
            ArchiveManager.Clear();
        }

        /// <summary>
        /// Shows the logo image and then a caution notice, each faded in, held and faded out, with
        /// the mouse hidden throughout; it always returns "Title".
        /// </summary>
        static string Opening()
        {
            Mouse.Hide();

            Wait.Run(2000);

            // Each using block disposes its picture, which removes it from the draw group, so one
            // panel is gone before the next one is created.
            using (var picture = new Picture())
            {
                picture.width = 0.5f;
                picture.Reset("logo.jpg");
                picture.FadeIn(200);
                Wait.Run(2000);
                picture.FadeOut(200);
                Wait.Run(2000);
            }

            using (var picture = new Picture())
            {
                picture.font = Window.SmallFont;
                // Reset receives display text here instead of an image file name; across the file
                // the same call takes either kind of string.
                picture.Reset("Caution: This game has horror and violence scenes,\nand this story is a fiction and it has nothing to do\nwith the existing persons or groups.\nAlso, there may be \"Engrishes\" in this game.");
                picture.FadeIn(200);
                Wait.Run(3000);
                picture.FadeOut(200);
                Wait.Run(2000);
            }

            Mouse.Show();
            return "Title";
        }

        /// <summary>
        /// Runs the title menu and returns "Map" to start or continue play, or "End" to quit. Three
        /// text items sit in a column; each frame the cursor marker is shown beside the item under
        /// the mouse, and a left click moves the menu's own state machine to NewGame, LoadGame or
        /// End. Every way out ends with a two-second fade to black, after which the pictures and
        /// the music are disposed.
        /// </summary>
        static string Title()
        {
            Mouse.Hide();

            //表示する項目
            string state = "Idle";
            // The labels are drawn as text pictures; their array positions fix which state a click
            // selects: 0 New game, 1 Load game, 2 Quit.
            var names = new string[] { "New game", "Load game", "Quit" };
            var pictures = new Picture[names.GetLength(0)];

            // Nested using statements fill the array slots, so all menu pictures are disposed and
            // leave the draw group when the menu ends.
            using (var title = new Picture())
            using (pictures[0] = new Picture())
            using (pictures[1] = new Picture())
            using (pictures[2] = new Picture())
            using (var mp3 = new MP3("kioku.mp3", true))
            {
                title.height = 1f;
                title.Reset("title_en.jpg");

                //描画物
                for (var i = 0; i < names.GetLength(0); i++)
                {
                    pictures[i].width = 0f;
                    pictures[i].height = 0.1f;
                    // Items are spaced 0.14 apart starting at y 0.63; the cursor marker later
                    // copies the y of the hovered item, so these values also place the marker.
                    switch (i)
                    {
                        case 0: pictures[i].y = 0.63f; break;
                        case 1: pictures[i].y = 0.77f; break;
                        case 2: pictures[i].y = 0.91f; break;
                    }
                    pictures[i].pictureformat = DirectX.TransparentFormat;
                    pictures[i].Reset(names[i]);
                }

                // The black panel, built after the title art, draws over it and fades out over two
                // seconds while the music starts, revealing the screen; it is disposed once the
                // wait ends.
                using (var black = new Picture())
                {
                    black.Reset("Black");
                    mp3.Play();
                    black.FadeOut(2000);
                    Wait.Run(2000);
                }

                using (var cursor = new Picture())
                {
                    cursor.width = 0f;
                    cursor.height = 0.1f;
                    cursor.pictureformat = DirectX.TransparentFormat;
                    cursor.Hide();
                    cursor.Reset("cursor.png");

                    // The tutorial lines show only while SystemData.firstplay is set; clearing it
                    // here stops them on later visits to the title.
                    if (SystemData.firstplay)
                    {
                        MessageWindow.Show("System", "This game requires you the mouse only.\nClick to continue.");
                        MessageWindow.Show("System", "Move the mouse to move the cursor.");
                        SystemData.firstplay = false;
                    }

                    Mouse.Show();
                    // Outer loop of the menu's state machine. "Idle" polls input; the other states
                    // act on a choice and then either go back to "Idle" or break out with "Map" or
                    // "End" left in state.
                    while (Window.While())
                        switch (state)
                        {
                            case "Idle":
                                {
                                    while (Window.While())
                                    {
                                        // The marker is hidden at the start of each frame and
                                        // shown again only while the pointer is inside an item, so
                                        // it disappears when the pointer leaves all three.
                                        cursor.Hide();
                                        foreach (var picture in pictures)
                                            if (picture.Contains(Mouse.PointF))
                                            {
                                                cursor.Show();
                                                cursor.y = picture.y;
                                            }

                                        // The left click is checked once per frame, and the first
                                        // matching region in the else-if chain decides the state.
                                        // The fourth region, given as 0.095, 0.9 with size 0.17 by
                                        // 0.18 in window fractions, leads to the website prompt.
                                        if (Mouse.LeftClickTrigger)
                                        {
                                            if (pictures[0].Contains(Mouse.PointF)) { state = "NewGame"; Window.Break(); }
                                            else if (pictures[1].Contains(Mouse.PointF)) { state = "LoadGame"; Window.Break(); }
                                            else if (pictures[2].Contains(Mouse.PointF)) { state = "End"; Window.Break(); }
                                            else if (Window.Contains(0.095f, 0.9f, 0.17f, 0.18f, Mouse.PointF.X, Mouse.PointF.Y)) { state = "RenneTia News"; Window.Break(); }
                                        }
                                        Window.Refresh();
                                    }
                                    break;
                                }
                            case "RenneTia News":
                                // Asks first; if the player declines, nothing is launched and the
                                // menu returns to "Idle".
                                if (MessageWindow.Ask("System", "Are you sure you want to visit RenneTia's official website(http://games.example/)?"))
                                {
                                    try
                                    {
                                        // The browser executable is taken from the default value
                                        // of the http open command under HKEY_CLASSES_ROOT, which
                                        // is the command Windows runs for http links.
                                        string browserPath = "";

                                        RegistryKey regkey = Registry.ClassesRoot.OpenSubKey("http\\shell\\open\\command");
                                        if (regkey != null)
                                        {
                                            string tmp = (string)regkey.GetValue("");
                                            if (tmp != null)
                                            {
                                                tmp = tmp.Trim();
                                                if (tmp.Length > 0)
                                                {
                                                    // Most such commands quote the executable. For a
                                                    // quoted value such as "x y\b.exe" -- "%1", the path
                                                    // is the text between the first two quotes, x
                                                    // y\b.exe, and may contain spaces. An unquoted value
                                                    // is cut at its first space, so b.exe %1 gives
                                                    // b.exe, and a value with no space is used whole. A
                                                    // quote with no closing partner leaves the path
                                                    // empty.
                                                    if (tmp[0] == '\"')
                                                    {
                                                        int pos;
                                                        pos = tmp.IndexOf('\"', 1);
                                                        if (pos != -1)
                                                            browserPath = tmp.Substring(1, pos - 1);
                                                    }
                                                    else
                                                    {
                                                        int pos;
                                                        pos = tmp.IndexOf(' ');
                                                        if (pos != -1)
                                                            browserPath = tmp.Substring(0, pos);
                                                        else
                                                            browserPath = tmp;
                                                    }
                                                }
                                            }
                                            regkey.Close();
                                        }
                                        // If the lookup found nothing, browserPath is still empty;
                                        // any exception from Process.Start, including one for that
                                        // case, is logged and reported by the catch below.
                                        Process.Start(browserPath, "http://games.example/");
                                        MessageWindow.Show("System", "Now the browser is running. Please wait while the page loads.");
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.Log(e.ToString());
                                        MessageWindow.Show("System", "We failed to run the browser. I would appreciate it if you would report this to RenneTia.");
                                    }
                                }
                                // Whatever the outcome, the menu goes back to polling.
                                state = "Idle";
                                break;
                            case "NewGame":
                                {
                                    // Loads the save only to learn the clear count and the
                                    // difficulty; the chosen branch then calls Reset, which zeros
                                    // progress but keeps Cleared. A missing file loads as all
                                    // zeros, so a first game takes the case 0 branch.
                                    GameData.Load();
                                    //難しいを最後まで進めたデータなら
                                    if (GameData.Cleared == 1 && GameData.Hard == 1 && GameData.Phase == 24)
                                    {
                                        // Reached for a save that holds a finished hard run
                                        // (Cleared 1, Hard 1, Phase 24). It is promoted to two
                                        // clears and saved before the choice below, so "very hard"
                                        // is offered.
                                        GameData.Cleared = 2;
                                        GameData.Save();
                                    }

                                    // Harder difficulties are offered first, each behind a yes/no
                                    // prompt, falling back to the next easier one when the player
                                    // declines; declining every prompt returns to "Idle". Each
                                    // accepted branch sets Hard after Reset, because Reset would
                                    // clear it. A Cleared value outside 0 to 2 matches no case.
                                    switch (GameData.Cleared)
                                    {
                                        //未クリア
                                        case 0:
                                            GameData.Reset();
                                            state = "Map";
                                            Window.Break();
                                            break;
                                        //1 周クリア
                                        case 1:
                                            // After one clear: yes on the first prompt starts with
                                            // Hard 1, yes on the second with Hard 0. The break
                                            // inside each if leaves the switch at once, skipping
                                            // the later prompts.
                                            if (MessageWindow.Ask("System", "Are you sure you want to play on difficulty \"hard\"?"))
                                            {
                                                GameData.Reset();
                                                GameData.Hard = 1;
                                                state = "Map";
                                                Window.Break();
                                                break;
                                            }
                                            if (MessageWindow.Ask("System", "Are you sure you want to play on difficulty \"easy\"?"))
                                            {
                                                GameData.Reset();
                                                state = "Map";
                                                Window.Break();
                                                break;
                                            }
                                            state = "Idle";
                                            break;
                                        //2 周クリア
                                        case 2:
                                            // After two clears the prompts run very hard (Hard 2),
                                            // hard (Hard 1), then easy (Hard 0), in that order.
                                            if (MessageWindow.Ask("System", "Are you sure you want to play on difficulty \"very hard\"?"))
                                            {
                                                GameData.Reset();
                                                GameData.Hard = 2;
                                                state = "Map";
                                                Window.Break();
                                                break;
                                            }
                                            if (MessageWindow.Ask("System", "Are you sure you want to play on difficulty \"hard\"?"))
                                            {
                                                GameData.Reset();
                                                GameData.Hard = 1;
                                                state = "Map";
                                                Window.Break();
                                                break;
                                            }
                                            if (MessageWindow.Ask("System", "Are you sure you want to play on difficulty \"easy\"?"))
                                            {
                                                GameData.Reset();
                                                state = "Map";
                                                Window.Break();
                                                break;
                                            }
                                            state = "Idle";
                                            break;
                                    }
                                    break;
                                }
                            case "LoadGame":
                                {
                                    // Continues from the saved Scene and Phase. A save at Phase
                                    // 24, which the ending writes, would run the ending sequence
                                    // again as soon as Map rebuilds scene 23, so the player is
                                    // asked first; declining returns to "Idle". With no save file,
                                    // Load leaves everything at zero and this path plays the
                                    // introduction like a new easy game.
                                    GameData.Load();
                                    if (GameData.Phase != 24 || MessageWindow.Ask("System", "Are you sure you want to play credits roll?"))
                                    {
                                        state = "Map";
                                        Window.Break();
                                    }
                                    else
                                        state = "Idle";
                                    break;
                                }
                            case "End":
                                {
                                    // Quit: the Break ends the menu loop with state "End", which
                                    // is returned to Main.
                                    Window.Break();
                                    break;
                                }
                        }
                }

                // Every exit from the menu loop passes through this two-second fade to black,
                // which covers the switch to the next stage.
                using (var black = new Picture())
                {
                    black.Reset("Black");
                    black.FadeIn(2000);
                    Wait.Run(2000);
                }

            }
            // Returns the state the menu broke out with, "Map" or "End".
            return state;
        }

        /// <summary>
        /// Runs the house. When Scene is 0 it plays the introduction, otherwise it resumes at the
        /// saved Scene, then loops over a compound state string. "Move/N" rebuilds the scene
        /// picture and its ClickPoint regions, and "Idle" waits for a click whose registered result
        /// string becomes the next state. Every other state is a scripted event, a puzzle, a battle
        /// or the pause menu; most store a new Phase and return to "Move/Reset", which rebuilds the
        /// current scene under that Phase. The loop ends on state "Title".
        /// </summary>
        static string Map()
        {
            // Shadow is on for play inside the house; the introduction hides it only while the
            // exterior image is shown, and it is hidden again before the method returns.
            Shadow.Show();

            // picture is the full-screen background shared by every scene; mp3 is the house music,
            // which battles stop and restart.
            using (var picture = new Picture())
            using (var mp3 = new MP3("bgm1.mp3", true))
            {
                picture.height = 1f;
                string state;
                // Scene 0 means no room has been entered in this record, so the introduction runs;
                // any other saved scene resumes through "Move/Reset".
                switch (GameData.Scene)
                {
                    //最初
                    case 0:
                        {
                            // The black panel constructed next draws over this first interior
                            // image and fades out to reveal it.
                            picture.Reset("19.jpg");
                            using (var black = new Picture())
                            {
                                black.Reset("Black");
                                Mouse.Hide();
                                black.FadeOut(2000);
                                Wait.Run(2000);
                            }
                            MessageWindow.Show("Saki", "Oh, my...", "saki_uneasy.png");
                            MessageWindow.Show("Saki Sakurai (桜井 咲) was in a certain Japanese-style house.");
                            using (var black = new Picture())
                            {
                                black.Reset("Black");
                                black.FadeIn(2000);
                                Wait.Run(2000);
                                // The fade to black hides the swap to the exterior image "00.jpg",
                                // which is shown without the shadow effect.
                                picture.Reset("00.jpg");
                                Shadow.Hide();
                                black.FadeOut(2000);
                                Wait.Run(2000);
                            }
                            MessageWindow.Show("A few minutes ago, Saki was going to her uncle's house.");
                            MessageWindow.Show("She'd never been there by herself, but she remembered visiting there with her family and knew the location.");
                            MessageWindow.Show("And now, she found a house named \"Sakurai\" around there.");
                            MessageWindow.Show("Saki", "Is this it?", "saki_normal.png");
                            MessageWindow.Show("The intercom didn't answer, but the front door was opened slightly. Confused a little, Saki entered the house. ");
                            MessageWindow.Show("System", "After this message, set the cursor to the front door. Click it when a pop-up \"Get inside\" is shown.");
                            Mouse.Show();
                            // The only click point here reports "Clicked"; the loop only checks
                            // that ClickPoint.Run returned something, and the point is cleared
                            // before the scene continues.
                            ClickPoint.Add("Get inside", 0.4f, 0.7f, 0.1f, 0.15f, "Clicked");
                            while (Window.While())
                            {
                                if (ClickPoint.Run() != null) { Window.Break(); }
                                Window.Refresh();
                            }
                            ClickPoint.Clear();
                            Mouse.Hide();
                            using (var black = new Picture())
                            {
                                black.Reset("Black");
                                black.FadeIn(2000);
                                Wait.Run(2000);
                                Shadow.Show();
                                picture.Reset("19.jpg");
                                black.FadeOut(2000);
                                Wait.Run(2000);
                            }
                            MessageWindow.Show("Saki", "...?", "saki_at_a_loss.png");
                            MessageWindow.Show("It was so dark inside the house. She took out a poor flashlight which she bought at a 100-yen shop.");
                            MessageWindow.Show("Saki", "Is anyone here...?", "saki_at_a_loss.png");
                            MessageWindow.Show("There was no reply.");
                            MessageWindow.Show("Saki", "I must've mistaken the house. I should get out.", "saki_normal.png");
                            using (var mp32 = new MP3("door.mp3", false))
                                mp32.PlaySync();
                            picture.Reset("35.jpg");
                            MessageWindow.Show("Saki", "Yikes!", "saki_surprised.png");
                            MessageWindow.Show("The front door closed by itself.");
                            MessageWindow.Show("Saki timidly tried to open it.");
                            using (var mp32 = new MP3("gatyagatya.mp3", false))
                            {
                                mp32.Play();
                                MessageWindow.Show("Saki", "Hup!", "saki_fight.png");
                                MessageWindow.Show("The door is now closed tight.");
                                MessageWindow.Show("Saki", "No way...", "saki_at_a_loss.png");
                            }
                            mp3.Play();
                            picture.Reset("19.jpg");
                            MessageWindow.Show("Saki", "...", "saki_uneasy.png");
                            MessageWindow.Show("Saki", "Oh, my...", "saki_uneasy.png");
                            MessageWindow.Show("System", "You're locked alone in a abandoned house. Explore and get out the house.");
                            MessageWindow.Show("System", "*All operations are done by clicking actions as a while ago.\n*Remember that there are moving actions at the edge of the window.");
                            MessageWindow.Show("System", "*Right-click to open the pause menu.\n*The cursor is locked in the window while playing. To get it out, please open the pause menu.");
                            Mouse.Show();
                            // MouseLock keeps the pointer inside the window during play; the pause
                            // menu unlocks it and locks it again on return, and the ending unlocks
                            // it.
                            Window.MouseLock();
                            // "Move/19" starts at scene 19. Scene is still 0, so the Move step
                            // treats this as a real move and stores 19; Phase is 0, so no step is
                            // counted.
                            state = "Move/19";
                            break;
                        }
                    //ゲーム
                    default:
                        // Resuming a save goes through "Move/Reset", which rebuilds the saved
                        // scene without counting a step.
                        mp3.Play();
                        Window.MouseLock();
                        state = "Move/Reset";
                        break;
                }
                // Each pass handles one state. Handlers set state before leaving the switch, and a
                // handler that left state unchanged would run again on the next pass.
                while (Window.While())
                {
                    // Phases set by the handlers below, in order: Katana 1, Meet_Maki 2,
                    // FirstBattle 3, Enter 4, SecondBattle 5, Nankinjou 6 then 7, ThirdBattle 8,
                    // Meet_Sou 9, SouMessage 10, Sou_Battle 11, Enter_Masaki 12, Masaki_Battle_1
                    // 13, Nob 14, Hand 15, Enter_Kodomo 16, Tansu_Kodomo 17, Shigeru_Battle 18,
                    // Numeron 19 then 20, Enter_Yasu 21, Yasu_Battle 22, Masaki_Battle_2 23 and
                    // Maki_Battle 24, after which scene 23 starts "Ending".
                    switch (GetState(state))
                    {
                        case "Move":  //移動
                            {
                                // Every move starts from an empty set of click points and rebuilds
                                // them from the current Phase, which is how a changed Phase
                                // unlocks doors after an event ends with "Move/Reset".
                                ClickPoint.Clear();
                                int i;
                                // With "Reset" the current Scene is rebuilt. The flag also stops
                                // the events in scenes 13, 14 and 18 from starting on a rebuild,
                                // so resuming a save there does not start them until the scene is
                                // entered again.
                                var reset = GetParam(state) == "Reset";
                                if (reset) i = GameData.Scene;
                                else i = int.Parse(GetParam(state));
                                // Scene numbers map to images in two-digit form: 6 gives "06.jpg"
                                // and 43 gives "43.jpg".
                                picture.Reset(string.Format("{0:00}", i) + ".jpg");

                                // After a move the state is "Idle" unless a scene's event
                                // condition holds below. In that case the event runs on the next
                                // pass, with this scene's click points already registered.
                                state = "Idle";
                                // Each case registers the scene's regions with
                                // ClickPoint.Add(label, position, size, result) in window
                                // fractions, and the result string becomes the next state when
                                // that region is clicked. Layouts recur across scenes: full-height
                                // strips at x 0.97 and 0.03 look sideways, the bottom strip at y
                                // 0.97 turns round, and narrow central strips turn or go ahead.
                                // Many results are chosen by Phase and show a refusal message
                                // until the required Phase is reached.
                                switch (i)
                                {
                                    case 1:
                                        // Entering scene 1, 2 or 3 at Phase 12 starts the first
                                        // boss event.
                                        if (GameData.Phase == 12) state = "Masaki_Battle_1";

                                        // At Phase 0 these exits only show a message, so the first
                                        // area stays closed until the sword is taken.
                                        ClickPoint.Add("Turn right", 0.57f, 0.4f, 0.065f, 0.3f, GameData.Phase == 0 ? "Message/Something prevents me from going there..." : "Move/09");
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, GameData.Phase == 0 ? "Message/Something prevents me from going there..." : "Move/03");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/02");
                                        ClickPoint.Add("Get inside", 0.75f, 0.55f, 0.25f, 0.55f, "Move/31");
                                        break;
                                    case 2:
                                        if (GameData.Phase == 12) state = "Masaki_Battle_1";

                                        ClickPoint.Add("Turn left", 0.43f, 0.4f, 0.065f, 0.3f, "Move/19");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, GameData.Phase == 0 ? "Message/Something prevents me from going there..." : "Move/03");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/01");
                                        ClickPoint.Add("Hall", 0.57f, 0.4f, 0.065f, 0.3f, "Move/35");
                                        // The left region of scene 2 depends on Phase and Hole. At
                                        // Phase 0 it is blocked. At Phase 1 or 2 it leads to the
                                        // "Hole" state, or to a refusal once Hole is 2. From Phase
                                        // 3 it enters scene 39. Its label reads "Look in" only
                                        // while Hole is non-zero and Phase is below 3.
                                        ClickPoint.Add((GameData.Hole != 0 && GameData.Phase < 3) ? "Look in" : "Get inside", 0.25f, 0.55f, 0.25f, 0.55f, GameData.Phase == 0 ? "Message/Something prevents me from going there..." : (GameData.Phase >= 3 ? "Move/39" : (GameData.Hole == 2 ? "Message/I'll never look into it." : "Hole")));
                                        break;
                                    case 3:
                                        if (GameData.Phase == 12) state = "Masaki_Battle_1";

                                        ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, "Move/11");
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/02");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/01");
                                        ClickPoint.Add("Get inside", 0.25f, 0.55f, 0.25f, 0.55f, "Move/29");
                                        // Scene 3 has two "Get inside" regions: the left one
                                        // always leads to 29, and the right one leads to 36 once
                                        // Phase reaches 3.
                                        ClickPoint.Add("Get inside", 0.75f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 3 ? "Move/36" : "Message/It won't open.");
                                        break;
                                    case 4:
                                        ClickPoint.Add("Turn left", 0.43f, 0.4f, 0.065f, 0.3f, "Move/08");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/05");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/06");
                                        // The rooms 24 to 27 reached from here stay shut until
                                        // Phase 20.
                                        ClickPoint.Add("Get inside", 0.25f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 20 ? "Move/26" : "Message/It won't open.");
                                        break;
                                    case 5:
                                        ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, "Move/12");
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/04");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/06");
                                        ClickPoint.Add("Get inside", 0.75f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 20 ? "Move/25" : "Message/It won't open.");
                                        break;
                                    case 6:
                                        // At Phase 9, scene 6 shows a variant image with graffiti,
                                        // and every exit only repeats a hint, so the "SouMessage"
                                        // region is the only way on; it sets Phase 10.
                                        if (GameData.Phase != 9)
                                        {
                                            ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, "Move/43");
                                            ClickPoint.Add("Turn right", 0.57f, 0.4f, 0.065f, 0.3f, "Move/16");
                                            ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/05");
                                            ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/04");
                                        }
                                        else
                                        {
                                            picture.Reset("06_message.jpg");
                                            ClickPoint.Add("Graffiti", 0.05f, 0.7f, 0.1f, 0.2f, "SouMessage");
                                            ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, "Message/Something is on the left wall...");
                                            ClickPoint.Add("Turn right", 0.57f, 0.4f, 0.065f, 0.3f, "Message/Something is on the left wall...");
                                            ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Message/Something is on the left wall...");
                                            ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Message/Something is on the left wall...");
                                        }
                                        break;
                                    case 7:
                                        ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, "Move/06");
                                        ClickPoint.Add("Turn right", 0.57f, 0.4f, 0.065f, 0.3f, "Move/05");
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/08");
                                        ClickPoint.Add("Get inside", 0.75f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 20 ? "Move/26" : "Message/It won't open.");
                                        break;
                                    case 8:
                                        ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, "Move/14");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/07");
                                        break;
                                    case 9:
                                        ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, "Move/13");
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/10");
                                        break;
                                    case 10:
                                        ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, "Move/02");
                                        ClickPoint.Add("Turn left", 0.43f, 0.4f, 0.065f, 0.3f, "Move/03");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/09");
                                        ClickPoint.Add("Get inside", 0.25f, 0.55f, 0.25f, 0.55f, "Move/31");
                                        break;
                                    case 11:
                                        // At Phase 8 scene 11 starts "Meet_Sou"; scene 12 at the
                                        // same Phase plays a laugh before its regions are added.
                                        if (GameData.Phase == 8) state = "Meet_Sou";

                                        ClickPoint.Add("Turn right", 0.57f, 0.4f, 0.065f, 0.3f, "Move/06");
                                        ClickPoint.Add("Turn left", 0.43f, 0.4f, 0.065f, 0.3f, "Move/04");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/12");
                                        ClickPoint.Add("Get inside", 0.25f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 20 ? "Move/25" : "Message/It won't open.");
                                        break;
                                    case 12:
                                        // This runs inside the Move step, so the laugh replays
                                        // each time scene 12 is entered or rebuilt while Phase is
                                        // 8.
                                        if (GameData.Phase == 8)
                                        {
                                            //笑い声
                                            using (var mp32 = new MP3("warai_itazura.mp3", false))
                                                mp32.PlaySync();
                                            MessageWindow.Show("What?");
                                            MessageWindow.Show("A voice sounded behind me...");
                                        }
                                        ClickPoint.Add("Turn right", 0.57f, 0.4f, 0.065f, 0.3f, "Move/01");
                                        ClickPoint.Add("Turn left", 0.43f, 0.4f, 0.065f, 0.3f, "Move/02");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/11");
                                        ClickPoint.Add("Get inside", 0.25f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 3 ? "Move/36" : "Message/It won't open.");
                                        ClickPoint.Add("Get inside", 0.75f, 0.55f, 0.25f, 0.55f, "Move/29");
                                        break;
                                    case 13:
                                        // Phase 2 starts "FirstBattle" on a real move into scene
                                        // 13 or 14, but not on a rebuild.
                                        if (GameData.Phase == 2 && !reset) state = "FirstBattle";

                                        ClickPoint.Add("Turn right", 0.57f, 0.4f, 0.065f, 0.3f, "Move/07");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/14");
                                        break;
                                    case 14:
                                        if (GameData.Phase == 2 && !reset) state = "FirstBattle";

                                        ClickPoint.Add("Turn left", 0.43f, 0.4f, 0.065f, 0.3f, "Move/10");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/13");
                                        break;
                                    case 15:
                                        ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, "Move/04");
                                        ClickPoint.Add("Turn left", 0.43f, 0.4f, 0.065f, 0.3f, "Move/05");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/16");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/43");
                                        break;
                                    case 16:
                                        ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, "Move/18");
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/15");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/43");
                                        break;
                                    case 17:
                                        ClickPoint.Add("Turn right", 0.57f, 0.4f, 0.065f, 0.3f, "Move/43");
                                        ClickPoint.Add("Turn left", 0.43f, 0.4f, 0.065f, 0.3f, "Move/15");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/18");
                                        break;
                                    case 18:
                                        // On the first real entry into scene 18 the window event
                                        // starts; Windowghost then records it so it does not
                                        // repeat.
                                        if (GameData.Windowghost == 0 && !reset) state = "WindowGhost";

                                        ClickPoint.Add("Turn right", 0.57f, 0.4f, 0.065f, 0.3f, "Move/20");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/17");
                                        ClickPoint.Add("Hall", 0.5f, 0.45f, 0.065f, 0.2f, "Move/35");
                                        ClickPoint.Add("Get inside", 0.75f, 0.55f, 0.25f, 0.55f, GameData.Phase >= 3 ? "Move/37" : "Message/It won't open.");
                                        ClickPoint.Add("Outside", 0.48f, 0.24f, 0.06f, 0.13f, "Message/The shutter is not closed on this window. The strange night sky is seen from the window...");
                                        break;
                                    case 19:
                                        // Phase 22 turns the entrance scene into the second boss
                                        // encounter.
                                        if (GameData.Phase == 22) state = "Masaki_Battle_2";

                                        ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, GameData.Phase == 0 ? "Message/Something prevents me from going there..." : "Move/17");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/20");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/35");
                                        ClickPoint.Add("Upstairs", 0.6f, 0.3f, 0.065f, 0.3f, GameData.Phase == 0 ? "Message/Something prevents me from going there..." : "Move/42");
                                        ClickPoint.Add("Get inside", 0.25f, 0.55f, 0.25f, 0.55f, GameData.Phase == 0 ? "Message/Something prevents me from going there..." : (GameData.Phase >= 3 ? "Move/37" : "Message/It won't open."));
                                        // Scene 19's rightmost door leads to scene 22 from Phase
                                        // 4, and its left door to scene 37 from Phase 3; all of
                                        // its exits except turning round are blocked at Phase 0.
                                        ClickPoint.Add("Get inside", 0.82f, 0.55f, 0.15f, 0.55f, GameData.Phase == 0 ? "Message/Something prevents me from going there..." : (GameData.Phase >= 4 ? "Move/22" : "Message/It won't open."));
                                        break;
                                    case 20:
                                        ClickPoint.Add("Go ahead", 0.5f, 0.4f, 0.065f, 0.3f, "Move/01");
                                        ClickPoint.Add("Turn right", 0.57f, 0.4f, 0.065f, 0.3f, GameData.Phase == 0 ? "Message/Something prevents me from going there..." : "Move/03");
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/19");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/35");
                                        ClickPoint.Add("Get inside", 0.75f, 0.55f, 0.25f, 0.55f, GameData.Phase == 0 ? "Message/Something prevents me from going there..." : (GameData.Phase >= 3 ? "Move/39" : "Message/It won't open."));
                                        break;
                                    //二階
                                    case 21:
                                        // Phase 11, set after "Sou_Battle", lets scene 42 open
                                        // this room, and the first entry runs "Enter_Masaki".
                                        if (GameData.Phase == 11) state = "Enter_Masaki";

                                        // The chest runs the paper event only while Tansu_Masaki
                                        // is 0; afterwards it shows a message.
                                        ClickPoint.Add("Chest", 0.25f, 0.65f, 0.3f, 0.5f, GameData.Tansu_Masaki == 0 ? "Tansu_Masaki" : "Message/Nothing else seems to be important.");
                                        ClickPoint.Add("Go back", 0.5f, 0.97f, 0.85f, 0.065f, "Move/42");
                                        break;
                                    //台所
                                    case 22:
                                        // Phase 7 is set when the cupboard lock opens, so the
                                        // "Move/Reset" that closes the lock rebuilds this scene
                                        // and the third battle starts at once.
                                        if (GameData.Phase == 7) state = "ThirdBattle";

                                        ClickPoint.Add("Hall", 0.03f, 0.5f, 0.065f, 1f, "Move/19");
                                        ClickPoint.Add("Get inside", 0.45f, 0.42f, 0.06f, 0.16f, "Move/32");
                                        // The cupboard leads to the combination lock at Phase 5 or
                                        // 6, otherwise to the salt event while Salt is 0,
                                        // otherwise to a message. The salt branch does not test
                                        // Phase, so any Phase other than 5 or 6 reaches it while
                                        // Salt is 0.
                                        ClickPoint.Add("Cupboard", 0.62f, 0.4f, 0.2f, 0.25f, (GameData.Phase == 5 || GameData.Phase == 6) ? "Nankinjou" : GameData.Salt == 0 ? "Salt" : "Message/Nothing else seems to be important.");
                                        ClickPoint.Add("Sink", 0.65f, 0.63f, 0.2f, 0.15f, "Message/There is a sink. I'll never run out of water.");
                                        // The stove gives a plain message while Tansu_Masaki is 0,
                                        // the "Aburidashi" state while it is 1 or 2, and a closing
                                        // message once it is 3.
                                        ClickPoint.Add("Stove", 0.8f, 0.85f, 0.3f, 0.25f, GameData.Tansu_Masaki == 0 ? "Message/There is a stove. It seems to be available." : (GameData.Tansu_Masaki == 3 ? "Message/Nothing else seems to be important." : "Aburidashi"));
                                        break;
                                    //子供部屋
                                    case 23:
                                        // These are three separate ifs, but the Phases they test
                                        // differ, so at most one applies. Phase 24 starts the
                                        // ending here, so winning "Maki_Battle", which returns
                                        // through "Move/Reset" in this scene, leads to the
                                        // credits.
                                        if (GameData.Phase == 15) state = "Enter_Kodomo";
                                        if (GameData.Phase == 23) state = "Maki_Battle";
                                        if (GameData.Phase == 24) state = "Ending";

                                        // The chest runs "Tansu_Kodomo" until Phase 17.
                                        ClickPoint.Add("Chest", 0.75f, 0.65f, 0.3f, 0.5f, GameData.Phase >= 17 ? "Message/Nothing else seems to be important." : "Tansu_Kodomo");
                                        ClickPoint.Add("Go back", 0.5f, 0.97f, 0.85f, 0.065f, "Move/42");
                                        break;
                                    case 24:
                                        // The first entry into any of scenes 24 to 27 at Phase 20
                                        // runs "Enter_Yasu", which sets Phase 21; during Phase 21
                                        // the exits below refuse to open.
                                        if (GameData.Phase == 20) state = "Enter_Yasu";

                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/26");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/27");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/25");
                                        ClickPoint.Add("Turn left", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase != 21 ? "Move/11" : "Message/It won't open.");
                                        ClickPoint.Add("Turn right", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 21 ? "Move/05" : "Message/It won't open.");
                                        break;
                                    case 25:
                                        if (GameData.Phase == 20) state = "Enter_Yasu";

                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/27");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/26");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/24");
                                        ClickPoint.Add("Open", 0.5f, 0.65f, 0.8f, 0.5f, "Message/Bedclothes and so on are pressed in the closet.");
                                        break;
                                    case 26:
                                        if (GameData.Phase == 20) state = "Enter_Yasu";

                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/25");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/24");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/27");
                                        ClickPoint.Add("Open", 0.5f, 0.65f, 0.8f, 0.5f, GameData.Phase != 21 ? "Move/30" : "Message/It won't open.");
                                        break;
                                    case 27:
                                        if (GameData.Phase == 20) state = "Enter_Yasu";

                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/24");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/25");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/26");
                                        // At Phase 21 the left exit of scene 27 is replaced by the
                                        // bloodstain region, which starts "Yasu_Battle".
                                        if (GameData.Phase != 21) ClickPoint.Add("Turn left", 0.28f, 0.65f, 0.4f, 0.5f, "Move/04");
                                        else ClickPoint.Add("Blood", 0.2f, 0.8f, 0.2f, 0.2f, "Yasu_Battle");
                                        ClickPoint.Add("Turn right", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 21 ? "Move/07" : "Message/It won't open.");
                                        break;
                                    case 28:
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/30");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/31");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/29");
                                        ClickPoint.Add("Turn left", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase != 0 ? "Move/03" : "Message/I have not explored this room enough yet.");
                                        ClickPoint.Add("Turn right", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 0 ? "Move/12" : "Message/I have not explored this room enough yet.");
                                        break;
                                    case 29:
                                        ClickPoint.Add("Scroll", 0.73f, 0.62f, 0.1f, 0.35f, "Message/There is a hanging scroll \"Sikuhakku (四苦八苦, the pronunciation of which implies 4989 in Japan)\".");
                                        // The sword appears only at Phase 0. Its region starts
                                        // "Katana", which sets Phase 1, so the variant image and
                                        // the region are gone on the next rebuild.
                                        if (GameData.Phase == 0) {
                                          picture.Reset("29_katana.jpg");
                                          ClickPoint.Add("Sword", 0.72f, 0.88f, 0.27f, 0.1f, "Katana");
                                        }
                                        ClickPoint.Add("Open", 0.27f, 0.55f, 0.4f, 0.15f, "Message/There're calligraphy tools inside.");
                                        ClickPoint.Add("Open", 0.27f, 0.88f, 0.4f, 0.1f, "Message/There're a radio, a camera, and so on.");
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/31");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/30");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/28");
                                        break;
                                    case 30:
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/29");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/28");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/31");
                                        ClickPoint.Add("Turn left", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase != 0 ? "Move/10" : "Message/I have not explored this room enough yet.");
                                        ClickPoint.Add("Turn right", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 0 ? "Move/01" : "Message/I have not explored this room enough yet.");
                                        break;
                                    case 31:
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/28");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/29");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/30");
                                        ClickPoint.Add("Open", 0.5f, 0.65f, 0.8f, 0.5f, GameData.Phase != 0 ? (GameData.Phase >= 20 ? "Move/27" : "Message/It won't open.") : "Message/I have not explored this room enough yet.");
                                        break;
                                    //トイレ
                                    case 32:
                                        // The sound plays once per record. Unlike most events it
                                        // runs inside the Move step, so it also plays when a
                                        // rebuild is the first visit to scene 32.
                                        if (GameData.Uwaan == 0)
                                        {
                                            using (var mp32 = new MP3("uwaan.mp3", false))
                                                mp32.PlaySync();
                                            GameData.Uwaan = 1;
                                        }
                                        ClickPoint.Add("Go back", 0.5f, 0.97f, 0.85f, 0.065f, "Move/22");
                                        ClickPoint.Add("Toilet", 0.5f, 0.65f, 0.2f, 0.3f, "Message/There's a toilet. It seems to be available.");
                                        break;
                                    case 33:
                                        // Phase 10 plays a laugh whenever scene 33 is built; the
                                        // battle itself starts from scene 34.
                                        if (GameData.Phase == 10)
                                        {
                                            //笑い声
                                            using (var mp32 = new MP3("warai_itazura_right.mp3", false))
                                                mp32.PlaySync();
                                            MessageWindow.Show("From the right side this time...");
                                        }
                                        // Phase 14, set after the doorknob scene, starts "Hand"
                                        // here.
                                        if (GameData.Phase == 14) state = "Hand";
                                        ClickPoint.Add("Go back", 0.5f, 0.97f, 0.85f, 0.065f, "Move/43");
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/34");
                                        ClickPoint.Add("Mirror", 0.5f, 0.45f, 0.6f, 0.6f, "Message/There's my image in the mirror. Maki's image doesn't seem to be reflected.");
                                        break;
                                    case 34:
                                        if (GameData.Phase == 10) state = "Sou_Battle";

                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/33");
                                        // The door in scene 34 opens from Phase 13.
                                        ClickPoint.Add("Go ahead", 0.56f, 0.52f, 0.2f, 0.3f, GameData.Phase >= 13 ? "Move/41" : "Message/It won't open.");
                                        break;
                                    case 35:
                                        // The front door never opens; scene 35 offers only its
                                        // side and rear exits.
                                        ClickPoint.Add("Get out", 0.5f, 0.5f, 0.8f, 0.8f, "Message/It won't open. I feel as if someone is holding it...");
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/20");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/19");
                                        break;
                                    case 36:
                                        // Phase 3, reached after the first battle, is what lets
                                        // scenes 36 to 39 be entered; the first entry runs
                                        // "Enter", which sets Phase 4.
                                        if (GameData.Phase == 3) state = "Enter";

                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/38");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/39");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/37");
                                        // At Phase 4 both side exits of scenes 36 to 38 start
                                        // "SecondBattle"; winning sets Phase 5 and restores the
                                        // normal exits.
                                        ClickPoint.Add("Turn left", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move/19" : "SecondBattle");
                                        ClickPoint.Add("Turn right", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move/18" : "SecondBattle");
                                        break;
                                    case 37:
                                        if (GameData.Phase == 3) state = "Enter";

                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/39");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/38");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/36");
                                        ClickPoint.Add("Turn left", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move/12" : "SecondBattle");
                                        ClickPoint.Add("Turn right", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move/03" : "SecondBattle");
                                        break;
                                    case 38:
                                        if (GameData.Phase == 3) state = "Enter";

                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/37");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/36");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/39");
                                        ClickPoint.Add("Turn left", 0.28f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move/02" : "SecondBattle");
                                        ClickPoint.Add("Turn right", 0.72f, 0.65f, 0.4f, 0.5f, GameData.Phase != 4 ? "Move/20" : "SecondBattle");
                                        break;
                                    case 39:
                                        if (GameData.Phase == 3) state = "Enter";

                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/36");
                                        ClickPoint.Add("Look left", 0.03f, 0.5f, 0.065f, 1f, "Move/37");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/38");
                                        ClickPoint.Add("Look", 0.2f, 0.65f, 0.25f, 0.5f, "Message/The color is different here. It seems that there used to be a door...it's fixed tight and won't open.");
                                        // Room 40 opens once "Tansu_Kodomo" has set Phase 17.
                                        ClickPoint.Add("Open", 0.8f, 0.65f, 0.25f, 0.5f, GameData.Phase >= 17 ? "Move/40" : "Message/The door is locked by something.");
                                        break;
                                    //茂の部屋
                                    case 40:
                                        // Phase 17 on entering room 40 starts "Shigeru_Battle"; a
                                        // win sets 18.
                                        if (GameData.Phase == 17) state = "Shigeru_Battle";

                                        ClickPoint.Add("Chest", 0.38f, 0.62f, 0.2f, 0.15f, "Message/There're some kimonos inside. They seems to be expensive.");
                                        // The gadget runs the "Numeron" lock until Phase 20, and
                                        // the way back stays closed until then, so the lock must
                                        // be solved before leaving the room.
                                        ClickPoint.Add("Gadget", 0.62f, 0.62f, 0.2f, 0.15f, GameData.Phase >= 20 ? "Message/Nothing else seems to be important." : "Numeron");
                                        ClickPoint.Add("Go back", 0.5f, 0.97f, 0.85f, 0.065f, GameData.Phase >= 20 ? "Move/39" : "Message/The gudget attracts me...");
                                        break;
                                    case 41:
                                        // At Phase 13 the doorknob shows in a variant image, and
                                        // its region starts "Nob".
                                        if (GameData.Phase == 13)
                                        {
                                            picture.Reset("41_nob.jpg");
                                            ClickPoint.Add("Pick up", 0.3f, 0.8f, 0.1f, 0.1f, "Nob");
                                        }
                                        ClickPoint.Add("Go back", 0.5f, 0.97f, 0.85f, 0.065f, "Move/34");
                                        break;
                                    //二階
                                    case 42:
                                        // Before Phase 16 the landing shows a variant image.
                                        if (GameData.Phase < 16) picture.Reset("42_!nob.jpg");
                                        ClickPoint.Add("Downstairs", 0.03f, 0.5f, 0.065f, 1f, "Move/19");
                                        // The left door (scene 23) opens from Phase 15, and the
                                        // narrow door (scene 21) from Phase 11.
                                        ClickPoint.Add("Get inside", 0.27f, 0.5f, 0.1f, 0.45f, GameData.Phase >= 15 ? "Move/23" : "Message/The doorknob is removed.");
                                        ClickPoint.Add("Get inside", 0.4f, 0.4f, 0.02f, 0.15f, GameData.Phase >= 11 ? "Move/21" : "Message/It is locked.");
                                        break;
                                    case 43:
                                        // Scene 43's door opens into scene 33 from Phase 10.
                                        ClickPoint.Add("Get inside", 0.5f, 0.5f, 0.8f, 0.8f, GameData.Phase >= 10 ? "Move/33" : "Message/It won't open.");
                                        ClickPoint.Add("Look right", 0.97f, 0.5f, 0.065f, 1f, "Move/16");
                                        ClickPoint.Add("Turn round", 0.5f, 0.97f, 0.85f, 0.065f, "Move/15");
                                        break;
                                }
                                //雨戸
                                if (i == 1 || i == 20)
                                {
                                    // Scenes 1 and 20 place the shutter region on the left, and
                                    // scenes 2 and 10 on the right. All four post "Amado/Right",
                                    // and the "Amado" state ignores the parameter, so they share
                                    // one shutter state.
                                    ClickPoint.Add(GameData.Amado == 1 ? "Smash" : "Open", 0.22f, 0.55f, 0.3f, 0.55f, "Amado/Right");
                                }
                                if (i == 2 || i == 10)
                                {
                                    ClickPoint.Add(GameData.Amado == 1 ? "Smash" : "Open", 0.78f, 0.55f, 0.3f, 0.55f, "Amado/Right");
                                }
                                // Only a real change of scene counts as a step; "Move/Reset" does
                                // not. In Phase 1 the tenth counted move starts "Meet_Maki",
                                // replacing any event chosen above for the same scene, such as the
                                // window event in scene 18, which then waits for a later entry.
                                // Phase becomes 2 in that event, so counting stops.
                                if (i != GameData.Scene)
                                {
                                    switch (GameData.Phase)
                                    {
                                        case 1:
                                            GameData.Step++;
                                            if (GameData.Step == 10) state = "Meet_Maki";
                                            break;
                                    }
                                    // Scene is updated after the comparison, so the test above
                                    // compares against the scene being left.
                                    GameData.Scene = i;
                                }
                                break;
                            }
                        // Waits for input. ClickPoint.Run returns a registered result string or
                        // null each frame, and a right click replaces it with "Pause", so pausing
                        // wins if both happen in one frame.
                        case "Idle":
                            {
                                while (Window.While())
                                {
                                    // Run is called every frame and its null result keeps the loop
                                    // going; any returned string becomes the next state as it is,
                                    // compound or not.
                                    state = ClickPoint.Run();
                                    if (Mouse.RightClickTrigger) state = "Pause";
                                    if (state != null) Window.Break();
                                    Window.Refresh();
                                }
                                break;
                            }
                        // Reached from a lost battle or from the pause menu's quit choice; the
                        // Break ends the Map loop, and the method returns "Title".
                        case "Title":
                            {
                                Window.Break();
                                break;
                            }
                        // The ending sequence, reached from scene 23 at Phase 24.
                        case "Ending":
                            {
                                mp3.Stop();
                                Mouse.Hide();
                                Shadow.Hide();
                                Window.MouseUnLock();

                                //通常終了
                                if (GameData.Hard != 2)
                                {
                                    // Hard 0 and 1 share this ending with a different middle part;
                                    // Hard 2 plays the separate scene below.
                                    picture.Reset("00_after.jpg");
                                    using (var black = new Picture())
                                    {
                                        black.Reset("Black");
                                        black.FadeOut(2000);
                                        Wait.Run(2000);
                                    }
                                    MessageWindow.Show("Saki was going to her uncle's house.");
                                    MessageWindow.Show("She'd never been there by herself, but she remembered visiting there with her family and knew the location.");
                                    MessageWindow.Show("And now, she waked up to found herself in front of a very shabby wall.");
                                    MessageWindow.Show("Saki", "Ah...uh...?", "saki_at_a_loss.png");
                                    MessageWindow.Show("Have I sat here all this time?");
                                    MessageWindow.Show("Saki", "...? What was I doing here?", "saki_nothing.png");
                                    MessageWindow.Show("I think I was doing something extraordinarily...");
                                    // Hard 1 adds the doll scene, which follows the doll given in
                                    // "Yasu_Battle" at the same difficulty.
                                    if (GameData.Hard == 0)
                                    {
                                        MessageWindow.Show("But I cannot realize what it was.");
                                        MessageWindow.Show("Saki", "Well, that's not important. I must visit my uncle now.", "saki_normal.png");
                                        MessageWindow.Show("Saki went away cheerfully.");
                                    }
                                    else if (GameData.Hard == 1)
                                    {
                                        MessageWindow.Show("Then she realized something was in her pocket.");
                                        using (var doll = new Picture())
                                        {
                                            doll.width = 0.5f;
                                            doll.pictureformat = DirectX.TransparentFormat;
                                            doll.Reset("doll.png");
                                            doll.FadeIn(1000);
                                            Wait.Run(1000);
                                            MessageWindow.Show("Saki", "!", "saki_surprised3.png");
                                            MessageWindow.Show("It was the doll of Maki.");
                                            MessageWindow.Show("Saki recalled everything -- the house, the sword, the demons, and Maki...");
                                            doll.FadeOut(1000);
                                            Wait.Run(1000);
                                        }
                                        MessageWindow.Show("Saki", "Maki...", "saki_nothing.png");
                                        MessageWindow.Show("Finally I got out of it...");
                                        MessageWindow.Show("Will I never come across her...?");
                                        MessageWindow.Show("Thinking such, Saki was standing on the street.");
                                        Wait.Run(1000);
                                        MessageWindow.Show("Maki", "...Good bye, Saki.");
                                        Wait.Run(1000);
                                        MessageWindow.Show("Saki", "...", "saki_nothing.png");
                                        MessageWindow.Show("Saki", "Good bye.", "saki_normal.png");
                                        MessageWindow.Show("Saki felt Maki was saying somewhere.");
                                    }
                                    MessageWindow.Show("That was a beautiful summer day, she thought in the end.");
                                    using (var black = new Picture())
                                    {
                                        black.Reset("Black");
                                        black.FadeIn(2000);
                                        Wait.Run(2000);
                                    }
                                    // The background is left black so the credits roll over an
                                    // empty screen.
                                    picture.Reset("Black");
                                }
                                //トゥルーエンド
                                else
                                {
                                    picture.Reset("futari.jpg");
                                    using (var black = new Picture())
                                    {
                                        black.Reset("Black");
                                        black.FadeOut(2000);
                                        Wait.Run(2000);
                                    }
                                    MessageWindow.Show("Saki and Maki were facing each other. Only Saki's flashlight was lighting them.");
                                    MessageWindow.Show("Maki", "Saki...how did you know it?", "maki_nothing.png");
                                    MessageWindow.Show("Saki", "Maybe because I battled with such tough demons, that's all.", "saki_nothing.png");
                                    MessageWindow.Show("Her inspiration is now so sensitive that she was able to find Maki out.");
                                    MessageWindow.Show("Taking Maki by the hand, Saki asked her about that.");
                                    MessageWindow.Show("Saki", "Stop the nonsence. Why did you...", "saki_nothing.png");
                                    MessageWindow.Show("Maki", "...I wanted you to cut me down.", "maki_nothing.png");
                                    MessageWindow.Show("Saki", "What...?", "saki_surprised3.png");
                                    MessageWindow.Show("Maki's reply was far from believable.");
                                    MessageWindow.Show("Maki", "If you did, you might be able to get out here. You should have...", "maki_nothing.png");
                                    MessageWindow.Show("Maki seemed sure of it, but...");
                                    MessageWindow.Show("Saki", "No...I...I can't...", "saki_at_a_loss.png");
                                    MessageWindow.Show("Saki", "I can't do that knowing that you are not a demon...", "saki_uneasy.png");
                                    MessageWindow.Show("Never.");
                                    MessageWindow.Show("Maki", "Then, what will you do?", "maki_mean.png");
                                    MessageWindow.Show("Saki", "...?", "saki_surprised.png");
                                    MessageWindow.Show("After Saki's answer, Maki shouted at her.");
                                    MessageWindow.Show("Maki", "You can't get out, and there's no food here. I don't...", "maki_mean.png");
                                    MessageWindow.Show("Maki", "I don't want to watch you starving...", "maki_uneasy.png");
                                    MessageWindow.Show("Saki", "...", "saki_uneasy.png");
                                    MessageWindow.Show("Maki opened her heart to her. Saki was at a loss for words.");
                                    Wait.Run(2000);
                                    MessageWindow.Show("Saki", "...", "saki_nothing.png");
                                    MessageWindow.Show("Saki", "OK. I see.", "saki_normal.png");
                                    MessageWindow.Show("After a while, Saki speaked on ahead.");
                                    MessageWindow.Show("Maki", "Saki...?", "maki_nothing.png");
                                    MessageWindow.Show("Saying that, Saki released her hand and pick the sword up.");
                                    MessageWindow.Show("Saki", "But still I'm too timid to cut you down, so...", "saki_normal.png");
                                    MessageWindow.Show("Then she put the tip of the sword on her body, and--");
                                    MessageWindow.Show("Maki", "Hey, Saki!", "maki_surprised3.png");
                                    using (var wav = new Wav(StreamManager.Get("zaku.wav")))
                                    {
                                        picture.Reset("Black");
                                        wav.Play();
                                        Wait.Run(2000);
                                    }
                                    MessageWindow.Show("Saki", "I'm sorry, Maki.");
                                    Wait.Run(2000);
                                }

                                //スタッフロール
                                var credits = new Picture[7];
                                // Seven text panels and four images roll together; nested using
                                // blocks create them all, so all leave the draw group when the
                                // credits end.
                                var images = new Picture[4];
                                using (var mp32 = new MP3("ending.mp3", false))
                                using (images[0] = new Picture())
                                using (images[1] = new Picture())
                                using (images[2] = new Picture())
                                using (images[3] = new Picture())
                                using (credits[0] = new Picture())
                                using (credits[1] = new Picture())
                                using (credits[2] = new Picture())
                                using (credits[3] = new Picture())
                                using (credits[4] = new Picture())
                                using (credits[5] = new Picture())
                                using (credits[6] = new Picture())
                                {
                                    //スタッフロールで使う文章
                                    foreach (var credit in credits)
                                    {
                                        // Each panel renders its text into a 512 by 1024 area,
                                        // centred, at x 0.7, starting at y 1.5 below the visible
                                        // window.
                                        credit.stringsize.Width = 512;
                                        credit.stringsize.Height = 1024;
                                        credit.font = Window.SmallFont;
                                        credit.stringalignment = StringAlignment.Center;
                                        credit.pictureformat = DirectX.TransparentFormat;
                                        credit.x = 0.7f;
                                        credit.width = 0.5f;
                                        credit.y = 1.5f;
                                        credit.height = 1f;
                                    }
                                    // The images share the column at x 0.3, beside the text.
                                    for (var j = 0; j < images.GetLength(0); j++) images[j].x = 0.3f;

                                    images[0].Reset("saki_stand.jpg");
                                    images[0].width = 0.2f;
                                    images[1].Reset("boke.jpg");
                                    images[1].width = 0.3f;
                                    images[2].Reset("cut_in.jpg");
                                    images[2].width = 0.5f;
                                    images[3].Reset("td.jpg");
                                    images[3].width = 0.4f;

                                    credits[0].Reset("\n\n\n\n\n\"Memory\"\n\n\nCast\n\n\nSamurai girl  Saki Sakurai\n\n\nSupport ghost  Maki Sakurai\n\n\nFirst demon  Kaede Sakurai\n\nSecond demon  Ann Sakurai\n\nKitchen demon  Moe Sakurai\n\nNaughty boy  Sou Sakurai\n\nLolicon  Shigeru Sakurai\n\nThe criminal  Yasu Sakurai\n\nNaughty girl  Kozue Sakurai\n");
                                    credits[1].Reset("\n\nLethal man  Masaki Sakurai\n\n\nWindow man  Masaki Sakurai\n\nRestroom woman  Moe Sakurai\n\nShoji voyeur  Masaki Sakurai\n\nHand in mirror  Sou Sakurai\n\n\n\nStaff\n\n\nScenario\n\n\nMizuho\n\n\n\nProgram\n\n\nMizuho\n\n");
                                    credits[2].Reset("\nMNK\n\nKenta Morino\n\nIC#Code\n\n\n\nGraphic\n\n\nRiku\n\nTobi-X\n\nMizuho\n\nyukimizu\n\n\nBlueFen\n\nHayate Works\n\nSawanaka\n\nPomeru\n\n\n");
                                    credits[3].Reset("\nAnimation\n\n\nKiki\n\n\n\nSound\n\n\nnana\n\nEcho Voice Inc.\n\nWave Garden\n\nNight Sound Room\n\nOto-Bako\n\nS.Effect\n\nTonerium\n\nAya Kawase\n\nStarlight☆Hoshiko\n\n\n");
                                    credits[4].Reset("\nTest play\n\n\nLord Meadow\n\n\"Inside out reviewer\"\n\nTobi-X\n\n\n\nSong\n\n\n\"Seiheki no Hitomi\"\n\n\nLyrics\n\n\nK'tan\n\n\n\nMusic\n\n\nK'tan\n\n");
                                    credits[5].Reset("\n\nArrangement\n\n\nK'tan\n\n\n\nPerformed by\n\n\nIA\n\n\n\nSpecial Thanks\n\n\nMicrosoft Corporation\n\nTecmo Koei Games Co., Ltd.\n\nSeiko Epson Corporation\n\nHiroki Sanada\n\nSB Creative Corp.\n\nNEC Corporation\n");
                                    credits[6].Reset("\nLMT\n\nJun'ichi Hayase\n\nFuji TV Network, Inc.\n\nHAKATA SALT MFG.INC.\n\nKodansha Ltd.\n\nShogakukan Inc.\n\nShueisha Inc.\n\nNK\n\n\n\nProduced by\n\n\nMizuho\n\n\n\nThank you for playing.\n\n\n\n");

                                    // This Stopwatch offers Split and Milliseconds, and the loop
                                    // below uses Milliseconds as the elapsed time since the roll
                                    // started.
                                    var stopwatch = new Stopwatch();
                                    mp32.Play();

                                    //エンドロール
                                    while (Window.While())
                                    {
                                        stopwatch.Split();
                                        // Position falls linearly with elapsed milliseconds: the
                                        // first panel moves up 7.5 window heights over 217000 ms.
                                        // Each later panel sits 0.975 below the previous one, so
                                        // the last starts at 1.5 + 5.85 = 7.35 and reaches -0.5
                                        // after 7.85 × 217000 / 7.5 ≈ 227127 ms, about 3 minutes
                                        // 47 seconds, when the loop stops.
                                        credits[0].y = 1.5f - (7.5f * (stopwatch.Milliseconds / 217000f));
                                        credits[1].y = credits[0].y + 0.975f;
                                        credits[2].y = credits[0].y + 0.975f * 2;
                                        credits[3].y = credits[0].y + 0.975f * 3;
                                        credits[4].y = credits[0].y + 0.975f * 4;
                                        credits[5].y = credits[0].y + 0.975f * 5;
                                        credits[6].y = credits[0].y + 0.975f * 6;
                                        // Each image follows an even-numbered panel (0, 2, 4 and
                                        // 6), so one image appears every two panels.
                                        images[0].y = credits[0].y;
                                        images[1].y = credits[2].y;
                                        images[2].y = credits[4].y;
                                        images[3].y = credits[6].y;
                                        // The roll ends by position, not by the music; mp32 is
                                        // disposed only after the logo and ending cards below.
                                        if (credits[6].y <= -0.5f) Window.Break();
                                        Window.Refresh();
                                    }

                                    using (var logo = new Picture())
                                    {
                                        logo.width = 0.5f;
                                        logo.Reset("logo.jpg");
                                        logo.FadeIn(2000);
                                        Wait.Run(2000);
                                        Wait.Run(2000);
                                        logo.FadeOut(2000);
                                        Wait.Run(2000);
                                    }

                                    Wait.Run(2000);

                                    using (var last = new Picture())
                                    {
                                        // The final card names the ending by Hard: 0, 1 and 2 each
                                        // give their own title.
                                        if (GameData.Hard == 0) last.Reset("Ending 1 \"Remnant\"");
                                        else if (GameData.Hard == 1) last.Reset("Ending 2 \"Memory\"");
                                        else if (GameData.Hard == 2) last.Reset("Ending 3 \"Eternity\"");
                                        last.FadeIn(2000);
                                        Wait.Run(2000);
                                        Wait.Run(2000);
                                        last.FadeOut(2000);
                                        Wait.Run(2000);
                                    }
                                }

                                Wait.Run(2000);

                                // Unlocks and saves. Finishing easy for the first time sets
                                // Cleared 1, and finishing hard with one clear sets 2. Finishing
                                // very hard with two clears also copies two wallpaper images from
                                // the temporary folder into the working directory. Every branch
                                // saves, so the file now holds Phase 24, and the title menu asks
                                // before replaying the ending from it.
                                if (GameData.Hard == 0 && GameData.Cleared == 0)
                                {
                                    GameData.Cleared = 1;
                                    GameData.Save();
                                    MessageWindow.Show("System", "Difficulty \"hard\" has added. Save is completed.");
                                }
                                else if (GameData.Hard == 1 && GameData.Cleared == 1)
                                {
                                    GameData.Cleared = 2;
                                    GameData.Save();
                                    MessageWindow.Show("System", "Difficulty \"very hard\" has added. Save is completed.");
                                }
                                else if (GameData.Hard == 2 && GameData.Cleared == 2)
                                {
                                    GameData.Save();
                                    try
                                    {
                                        // File.Copy without the overwrite flag throws if a
                                        // destination file exists, so a later clear keeps the
                                        // first copies; the empty catch ignores that and a missing
                                        // source file alike.
                                        File.Copy(Path.GetTempPath() + @"RenneTia_Kioku\Others\記憶_デスクトップ用.jpg", @"記憶_デスクトップ用.jpg");
                                        File.Copy(Path.GetTempPath() + @"RenneTia_Kioku\Others\記憶_携帯用.jpg", @"記憶_携帯用.jpg");
                                    }
                                    catch {}
                                    MessageWindow.Show("System", "Wallpaper has added in the \"記憶\" directory.  Save is completed.");
                                }
                                else
                                {
                                    GameData.Save();
                                    MessageWindow.Show("System", "Save is completed.");
                                }

                                Wait.Run(200);
                                Mouse.Show();
                                // Returns to the title through the "Title" state, which breaks the
                                // Map loop.
                                state = "Title";
                                break;
                            }
                        // Shows the hand image with a sound and fades it out, then sets Phase 15,
                        // which lets the left door of scene 42 open. The break sits inside the
                        // using block, so both resources are disposed as it leaves.
                        case "Hand":
                            {
                                using (var picture2 = new Picture())
                                using (var mp32 = new MP3("surprise.mp3", false))
                                {
                                    picture2.height = 1f;
                                    picture2.pictureformat = DirectX.TransparentFormat;
                                    picture2.Reset("hand.png");
                                    mp32.Play();
                                    Wait.Run(1000);
                                    picture2.FadeOut(500);
                                    Wait.Run(1000);
                                    GameData.Phase = 15;
                                    state = "Move/Reset";
                                    break;
                                }
                            }
                        // Dialogue only; it sets Phase 14, so the next entry into scene 33 starts
                        // "Hand".
                        case "Nob":
                            {
                                MessageWindow.Show("There is a doorknob.");
                                MessageWindow.Show("Maki", "Oh, that is the doorknob of the nursery. Kozue took it off again and again.", "maki_normal.png");
                                MessageWindow.Show("Saki", "Speaking of Kozue, isn't she a ghost?", "saki_nothing.png");
                                MessageWindow.Show("Maki", "She...she didn't die with us.", "maki_nothing.png");
                                MessageWindow.Show("Saki", "Then...", "saki_nothing.png");
                                MessageWindow.Show("Maki", "On the day when we died, we were holding her funeral, and so almost all of my family were here.", "maki_surprised3.png");
                                MessageWindow.Show("Maki", "Then, my uncle, Yasu(楊), got mad for some reason. He killed everyone, and later he committed suicide.", "maki_nothing.png");
                                MessageWindow.Show("Saki", "...", "saki_uneasy.png");
                                MessageWindow.Show("Maki", "And, we ghosts were locked in this house somehow, like a \"memory\" of this land...", "maki_mean.png");
                                MessageWindow.Show("Maki", "One after another everyone became a damon...except only me.", "maki_nothing.png");
                                MessageWindow.Show("Maki", "This house may have taken down, but sometimes it returns, as you saw.", "maki_nothing.png");
                                MessageWindow.Show("Maki", "This is why we're here now, and why Kozue's not here, I think.", "maki_nothing.png");
                                MessageWindow.Show("Saki", "I see...", "saki_uneasy.png");
                                MessageWindow.Show("This is not what I wanted to know, but...");
                                MessageWindow.Show("...");
                                GameData.Phase = 14;
                                state = "Move/Reset";
                                break;
                            }
                        // First boss fight. The result of Ghost.Run is not read, so the outcome
                        // depends only on Salt: with salt, a scripted recovery follows and Phase
                        // becomes 13; without it, the game returns to the title.
                        case "Masaki_Battle_1":
                            {
                                mp3.Stop();
                                // Battles choose their enemy by Hard, passing an image, two
                                // numbers and a movement type to Ghost.Add or Ghost.AddBoss; a
                                // Hard value outside 0 to 2 adds no enemy.
                                if (GameData.Hard == 0) Ghost.AddBoss("masaki_battle.png", 999, 30f, Ghost.Type.ZigZagJump);
                                else if (GameData.Hard == 1) Ghost.AddBoss("masaki_battle.png", 999, 30f, Ghost.Type.ZigZagStealth);
                                else if (GameData.Hard == 2) Ghost.AddBoss("masaki_battle.png", 999, 30f, Ghost.Type.Masaki_K);
                                Ghost.Show();
                                using (var mp32 = new MP3("battlebgm1.mp3", true))
                                {
                                    mp32.Play();
                                    Ghost.Run();
                                    //塩があれば
                                    if (GameData.Salt == 1)
                                    {
                                        // Salt equal to 1 is the only way past this fight; the
                                        // house music resumes and Phase 13 opens the door in scene
                                        // 34.
                                        mp32.Stop();
                                        using (var black = new Picture())
                                        {
                                            Mouse.Hide();
                                            black.Reset("Black");
                                            MessageWindow.Show("Saki felt dizzy, and everything went black.");
                                            MessageWindow.Show("Is this the \"death\"?");
                                            MessageWindow.Show("It seems that I have to stay here, forever...");
                                            MessageWindow.Show("And I remember that demons attack harmless ghosts...");
                                            MessageWindow.Show("Maki...please, run away...!");
                                            MessageWindow.Show("...");
                                            Wait.Run(2000);
                                            black.FadeOut(2000);
                                            Wait.Run(2000);
                                        }
                                        MessageWindow.Show("Maki", "Saki! Saki!", "maki_nothing.png");
                                        MessageWindow.Show("Maki was shaking my body. I was relieved to see her sound.");
                                        MessageWindow.Show("...my body?");
                                        MessageWindow.Show("Saki", "Ah? Am I...still alive?", "saki_at_a_loss.png");
                                        MessageWindow.Show("Maki", "Yes, you are!...unlike me.", "maki_normal.png");
                                        MessageWindow.Show("Saki", "Really?", "saki_surprised.png");
                                        MessageWindow.Show("Maki", "The salt seems to have saved you, as you said!", "maki_normal.png");
                                        MessageWindow.Show("Maki shook the bag of salt, which was completely damp.");
                                        MessageWindow.Show("Maki", "I think this is the last chance. I'm glad you survived...", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "Huh...", "saki_nothing.png");
                                        MessageWindow.Show("Maki", "By the way, something sounded to fell near the bathroom.", "maki_nothing.png");
                                        MessageWindow.Show("I have no choice but to check it.");
                                        Mouse.Show();
                                        mp3.Play();
                                        GameData.Phase = 13;
                                        state = "Move/Reset";
                                    }
                                    else
                                        state = "Title";
                                    break;
                                }
                            }
                        // Stove event for the blank paper.
                        case "Aburidashi":
                            {
                                // At Tansu_Masaki 1 the hidden writing is revealed and the value
                                // becomes 2; at 2 the same image is shown again as a reminder and
                                // nothing changes.
                                if (GameData.Tansu_Masaki == 1)
                                {
                                    MessageWindow.Show("Saki", "!", "saki_normal.png");
                                    MessageWindow.Show("Maki", "?", "maki_nothing.png");
                                    MessageWindow.Show("Saki tried broiling the blank paper.");
                                    using (var aburidashi = new Picture())
                                    {
                                        aburidashi.width = 0.5f;
                                        aburidashi.pictureformat = DirectX.TransparentFormat;
                                        aburidashi.Reset("aburidashi.png");
                                        aburidashi.FadeIn(1000);
                                        Wait.Run(1000);
                                        MessageWindow.Show("Saki", "\"Spin a cup, spin a cup, spin spin spin\"? No idea!", "saki_normal.png");
                                        MessageWindow.Show("Surprisingly it proved written in invisible ink, but still she didn't understand the meaning.");
                                        aburidashi.FadeOut(1000);
                                        Wait.Run(1000);
                                    }
                                    GameData.Tansu_Masaki = 2;
                                    state = "Move/Reset";
                                }
                                else
                                {
                                    using (var aburidashi = new Picture())
                                    {
                                        aburidashi.width = 0.5f;
                                        aburidashi.pictureformat = DirectX.TransparentFormat;
                                        aburidashi.Reset("aburidashi.png");
                                        aburidashi.FadeIn(1000);
                                        Wait.Run(1000);
                                        MessageWindow.Show("I wonder what does the sentence \"Spin a cup, spin a cup, spin spin spin\" mean. Is it telling me to \"spin\" something...?");
                                        aburidashi.FadeOut(1000);
                                        Wait.Run(1000);
                                    }
                                    state = "Move/Reset";
                                }
                                break;
                            }
                        // Chest event in scene 21; it gives the blank paper.
                        case "Tansu_Masaki":
                            {
                                MessageWindow.Show("It was almost empty, but there's a piece of paper.");
                                using (var hakushi = new Picture())
                                {
                                    hakushi.width = 0.5f;
                                    hakushi.pictureformat = DirectX.TransparentFormat;
                                    hakushi.Reset("hakushi.png");
                                    hakushi.FadeIn(1000);
                                    Wait.Run(1000);
                                    MessageWindow.Show("Saki", "What's this? A blank?", "saki_nothing.png");
                                    MessageWindow.Show("You acquired a blank.");
                                    hakushi.FadeOut(1000);
                                    Wait.Run(1000);
                                }
                                // Setting 1 retires the chest and makes the stove lead to
                                // "Aburidashi".
                                GameData.Tansu_Masaki = 1;
                                state = "Move/Reset";
                                break;
                            }
                        // Sets Phase 12, which turns scenes 1 to 3 into the first boss encounter.
                        case "Enter_Masaki":
                            {
                                MessageWindow.Show("Saki", "Huh...none seems to be here.", "saki_nothing.png");
                                MessageWindow.Show("Saki was gradually getting inspiration. She was sure that there's nothing like demons.");
                                GameData.Phase = 12;
                                state = "Move/Reset";
                                break;
                            }
                        // Phase 10 battle in scene 34. A win, when Ghost.Run returns true,
                        // restores the house music and sets Phase 11, which opens scene 21 from
                        // the landing; a loss returns to the title.
                        case "Sou_Battle":
                            {
                                mp3.Stop();
                                if (GameData.Hard == 0) Ghost.Add("sou_battle.png", 30, 5f, Ghost.Type.JumpEasy);
                                else if (GameData.Hard == 1) Ghost.Add("sou_battle.png", 50, 10f, Ghost.Type.Jump);
                                else if (GameData.Hard == 2) Ghost.Add("sou_battle.png", 50, 10f, Ghost.Type.Sou_K);
                                Ghost.Show();
                                using (var mp32 = new MP3("battlebgm1.mp3", true))
                                {
                                    mp32.Play();
                                    if (Ghost.Run())
                                    {
                                        mp32.Stop();
                                        mp3.Play();
                                        MessageWindow.Show("Sou left something...");
                                        MessageWindow.Show("Saki", "A key...?", "saki_nothing.png");
                                        MessageWindow.Show("Maki", "Ah...it's the key of my grandfather's room.", "maki_nothing.png");
                                        MessageWindow.Show("You acquired a key.");
                                        GameData.Phase = 11;
                                        state = "Move/Reset";
                                    }
                                    else
                                        state = "Title";
                                    break;
                                }
                            }
                        // Graffiti event in scene 6 at Phase 9.
                        case "SouMessage":
                            {
                                //お化けの文字
                                MessageWindow.Show("There is a word \"Come (こっち)\" on the wall, written in...blood?");
                                // The figure is drawn at the right from the Reset onward; the
                                // sound and the fade wait for the pointer to move.
                                using (var picture2 = new Picture())
                                using (var mp32 = new MP3("surprise.mp3", false))
                                {
                                    picture2.x = 0.7f;
                                    picture2.y = 0.8f;
                                    picture2.width = 0.3f;
                                    picture2.pictureformat = DirectX.TransparentFormat;
                                    picture2.Reset("sou_battle.png");
                                    // Waits until the pointer moves right of x 0.3, away from the
                                    // graffiti region at x 0.05, then plays the scare.
                                    while (Window.While())
                                    {
                                        if (Mouse.PointF.X > 0.3f) Window.Break();
                                        Window.Refresh();
                                    }
                                    mp32.Play();
                                    Wait.Run(1000);
                                    picture2.FadeOut(500);
                                    Wait.Run(1000);
                                }
                                GameData.Phase = 10;
                                state = "Move/Reset";
                                break;
                            }
                        // Phase 8 event in scene 11. It returns to "Idle" rather than
                        // "Move/Reset", so the regions built by the move stay, and Phase 9 takes
                        // effect on the next move, where scene 6 shows the graffiti.
                        case "Meet_Sou":
                            {
                                using (var picture2 = new Picture())
                                {
                                    picture2.x = 0.45f;
                                    picture2.y = 0.43f;
                                    picture2.width = 0.05f;
                                    // The figure slides from x 0.45 to 0.6 at y 0.43 over 2000 ms
                                    // and fades out after 1500 ms of waiting.
                                    picture2.Move(0.6f, 0.43f, 2000);
                                    picture2.pictureformat = DirectX.TransparentFormat;
                                    picture2.Reset("sou_ghost.png");
                                    Wait.Run(1500);
                                    picture2.FadeOut(500);
                                    Wait.Run(500);
                                }
                                Wait.Run(200);
                                MessageWindow.Show("Saki", "Someone is...", "saki_nothing.png");
                                MessageWindow.Show("Maki", "That's Sou (蒼). My aunt's son.", "maki_nothing.png");
                                MessageWindow.Show("Saki", "He seems to be inviting us...", "saki_nothing.png");
                                GameData.Phase = 9;
                                state = "Idle";
                                break;
                            }
                        //からくり錠
                        case "Numeron":
                            {
                                // A code-breaking lock. Four dials each cycle from 0 to 9, and a
                                // hidden answer of four distinct digits is drawn each time the
                                // lock opens. After every turn, two counters show how many dials
                                // match their own answer digit and how many hold a digit that
                                // belongs to another dial. A correct Open sets Phase 20.
                                using (var background = new Picture())
                                using (var keta1 = new Picture())
                                using (var keta10 = new Picture())
                                using (var keta100 = new Picture())
                                using (var keta1000 = new Picture())
                                using (var eatpicture = new Picture())
                                using (var bitepicture = new Picture())
                                {
                                    // The lock replaces the room's click points; the "Move/Reset"
                                    // after it rebuilds them.
                                    ClickPoint.Clear();
                                    ClickPoint.Add("Go back", 0.5f, 0.97f, 0.85f, 0.065f, "Back");
                                    ClickPoint.Add("Rotate", 0.26f, 0.74f, 0.1f, 0.2f, "one");
                                    ClickPoint.Add("Rotate", 0.41f, 0.74f, 0.1f, 0.2f, "ten");
                                    ClickPoint.Add("Rotate", 0.55f, 0.74f, 0.1f, 0.2f, "hundred");
                                    ClickPoint.Add("Rotate", 0.7f, 0.74f, 0.1f, 0.2f, "thousand");
                                    ClickPoint.Add("Open", 0.85f, 0.75f, 0.07f, 0.2f, "open");

                                    background.height = 1f;
                                    background.Reset("numeron.jpg");

                                    var digit1 = 0;
                                    var digit10 = 0;
                                    var digit100 = 0;
                                    var digit1000 = 0;

                                    keta1.x = 0.26f;
                                    keta1.y = 0.74f;
                                    keta1.width = 0.1f;
                                    keta1.height = 0.2f;
                                    keta1.pictureformat = DirectX.TransparentFormat;
                                    keta1.Reset(digit1.ToString());

                                    keta10.x = 0.41f;
                                    keta10.y = 0.74f;
                                    keta10.width = 0.1f;
                                    keta10.height = 0.2f;
                                    keta10.pictureformat = DirectX.TransparentFormat;
                                    keta10.Reset(digit10.ToString());

                                    keta100.x = 0.55f;
                                    keta100.y = 0.74f;
                                    keta100.width = 0.1f;
                                    keta100.height = 0.2f;
                                    keta100.pictureformat = DirectX.TransparentFormat;
                                    keta100.Reset(digit100.ToString());

                                    keta1000.x = 0.7f;
                                    keta1000.y = 0.74f;
                                    keta1000.width = 0.1f;
                                    keta1000.height = 0.2f;
                                    keta1000.pictureformat = DirectX.TransparentFormat;
                                    keta1000.Reset(digit1000.ToString());

                                    eatpicture.x = 0.41f;
                                    eatpicture.y = 0.52f;
                                    eatpicture.width = 0.1f;
                                    eatpicture.height = 0.2f;
                                    eatpicture.pictureformat = DirectX.TransparentFormat;
                                    // The counters start at "0" by reusing dial values, which are
                                    // all 0 at this point.
                                    eatpicture.Reset(digit100.ToString());

                                    bitepicture.x = 0.7f;
                                    bitepicture.y = 0.52f;
                                    bitepicture.width = 0.1f;
                                    bitepicture.height = 0.2f;
                                    bitepicture.pictureformat = DirectX.TransparentFormat;
                                    bitepicture.Reset(digit1000.ToString());

                                    //ランダムに数値を決める
                                    var random = new System.Random(System.Environment.TickCount);

                                    // The answer is seeded from the tick count, so each visit
                                    // draws a new code.
                                    int answer1, answer2, answer3, answer4;
                                    // Random.Next(1, 9) excludes the upper bound, so each answer
                                    // digit is 1 to 8, and a dial at 0 or 9 never matches
                                    // anything. The do-while loops redraw until all four differ,
                                    // giving 8 × 7 × 6 × 5 = 1680 possible codes.
                                    answer1 = random.Next(1, 9);
                                    do answer2 = random.Next(1, 9); while (answer2 == answer1);
                                    do answer3 = random.Next(1, 9); while (answer3 == answer1 || answer3 == answer2);
                                    do answer4 = random.Next(1, 9); while (answer4 == answer1 || answer4 == answer2 || answer4 == answer3);

                                    // Phase 18 means the lock is being opened for the first time;
                                    // the explanation plays once and Phase moves to 19.
                                    if (GameData.Phase == 18)
                                    {
                                        //はじめてここをクリックすると表示
                                        MessageWindow.Show("Saki", "What's this?", "saki_nothing.png");
                                        MessageWindow.Show("Maki", "It is \"numenume (滑々) ronri (論理)\" lock, which is called \"numeron (滑論)\" for short. My father built it.", "maki_nothing.png");
                                        MessageWindow.Show("Maki's father may be a mechanic or so. Then the cup lock must also have been built by him.");
                                        MessageWindow.Show("Saki", "What does \"numenume\" mean?", "saki_nothing.png");
                                        MessageWindow.Show("Maki", "I don't know. I was not allowed to touch this.", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "So you don't know the answer, too?", "saki_nothing.png");
                                        MessageWindow.Show("Maki", "No. But we can open it by looking the upper numbers. When numbers are correct, the \"syoku (喰)\" number will be 4.", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "I see. In short, it's not a dial lock but a puzzle, right?", "saki_nothing.png");
                                        GameData.Phase = 19;
                                    }

                                    // A second state machine, local to the lock. "Idle" polls
                                    // clicks. A dial name passes the first switch unchanged, is
                                    // applied by the second switch and scored by the third, which
                                    // then returns to "Idle". "Back" and a correct "open" break
                                    // the loop.
                                    state = "Idle";
                                    while (Window.While())
                                    {
                                        switch (state)
                                        {
                                            // Breaking here ends the lock loop; state is
                                            // overwritten with "Move/Reset" after the loop anyway.
                                            case "Back":
                                                state = "Idle";
                                                Window.Break();
                                                break;
                                            case "Idle":
                                                while (Window.While())
                                                {
                                                    state = ClickPoint.Run();
                                                    if (state != null) { Window.Break(); }
                                                    Window.Refresh();
                                                }
                                                // continue skips the dial switches and runs the
                                                // first switch again with the clicked result.
                                                continue;
                                            case "open":
                                                {
                                                    // Dials are compared in place: answer1 belongs to
                                                    // the ones dial, answer2 to tens, answer3 to
                                                    // hundreds and answer4 to thousands.
                                                    if (digit1 == answer1 && digit10 == answer2 && digit100 == answer3 && digit1000 == answer4)
                                                    {
                                                        MessageWindow.Show("It opened. There were some books and documents.");
                                                        MessageWindow.Show("Saki", "Let's see... \"Cha* (ちゃ○)\", \"F*iends (な○よし)\"―", "saki_normal.png");
                                                        MessageWindow.Show("Saki", "\"Ha*py kindergarten (た○しい幼稚園)\", \"Ri*bon (り○ん)\" (all of which imply Japanese magazines for little girls)...", "saki_blue.png");
                                                        MessageWindow.Show("Maki's father's taste is...");
                                                        MessageWindow.Show("I shouldn't let Maki see these.");
                                                        MessageWindow.Show("Saki", "How about this one?", "saki_normal.png");
                                                        using (var kakeizu = new Picture())
                                                        {
                                                            kakeizu.pictureformat = DirectX.TransparentFormat;
                                                            kakeizu.width = 0.5f;
                                                            kakeizu.Reset("kakeizu.png");
                                                            kakeizu.FadeIn(1000);
                                                            Wait.Run(1000);
                                                            MessageWindow.Show("It was a family tree of Masaki(柾), Ann(杏), Shigeru(茂), Moe(萌), Yasu(楊), Kaede(楓), Kozue(梢), Sou(蒼) and Maki(蒔).");
                                                            MessageWindow.Show("Saki", "Oh, I got how Yasu is spelled in kanji...", "saki_nothing.png");
                                                            kakeizu.FadeOut(1000);
                                                            Wait.Run(1000);
                                                        }
                                                        MessageWindow.Show("Maki", "What were in it?", "maki_nothing.png");
                                                        MessageWindow.Show("Saki", "Oh, ah, there were just family tree, or so.", "saki_sweat.png");
                                                        MessageWindow.Show("Maki", "Hah, I see.", "maki_nothing.png");
                                                        MessageWindow.Show("I could never tell her that her father hid magazines for little girls here...");
                                                        GameData.Phase = 20;
                                                        // Breaks the lock loop with Phase 20. The state
                                                        // "open" matches none of the dial cases below, so
                                                        // nothing else runs before the loop ends.
                                                        Window.Break();
                                                    }
                                                    else
                                                    {
                                                        MessageWindow.Show("The number seems incorrect.");
                                                        state = "Idle";
                                                    }
                                                    break;
                                                }
                                        }
                                        switch (state)
                                        {
                                            // Each dial wraps from 9 back to 0.
                                            case "one": digit1++; if (digit1 == 10) digit1 = 0; break;
                                            case "ten": digit10++; if (digit10 == 10) digit10 = 0; break;
                                            case "hundred": digit100++; if (digit100 == 10) digit100 = 0; break;
                                            case "thousand": digit1000++; if (digit1000 == 10) digit1000 = 0; break;
                                        }
                                        switch (state)
                                        {
                                            case "one":
                                            case "ten":
                                            case "hundred":
                                            case "thousand":
                                                keta1.Reset(digit1.ToString());
                                                keta10.Reset(digit10.ToString());
                                                keta100.Reset(digit100.ToString());
                                                keta1000.Reset(digit1000.ToString());

                                                // eats counts dials whose digit equals their own
                                                // answer digit; bites counts dials holding another
                                                // dial's answer digit. For answers 1, 2, 3, 4 (ones
                                                // to thousands) and dials 2, 0, 3, 0, the ones dial
                                                // holds answer2 (one bite) and the hundreds dial
                                                // holds answer3 (one eat), so both counters show 1.
                                                // Because the answers are distinct, each dial adds
                                                // at most one to either count, and four eats means
                                                // the code is right.
                                                int eats = 0, bites = 0;

                                                if (digit1 == answer1) eats++;
                                                if (digit10 == answer1) bites++;
                                                if (digit100 == answer1) bites++;
                                                if (digit1000 == answer1) bites++;

                                                if (digit1 == answer2) bites++;
                                                if (digit10 == answer2) eats++;
                                                if (digit100 == answer2) bites++;
                                                if (digit1000 == answer2) bites++;

                                                if (digit1 == answer3) bites++;
                                                if (digit10 == answer3) bites++;
                                                if (digit100 == answer3) eats++;
                                                if (digit1000 == answer3) bites++;

                                                if (digit1 == answer4) bites++;
                                                if (digit10 == answer4) bites++;
                                                if (digit100 == answer4) bites++;
                                                if (digit1000 == answer4) eats++;

                                                eatpicture.Reset(eats.ToString());
                                                bitepicture.Reset(bites.ToString());
                                                state = "Idle";
                                                break;
                                        }
                                    }
                                    // After the lock closes, the room is rebuilt; once Phase is 20
                                    // the way back opens.
                                    state = "Move/Reset";
                                    break;
                                }
                            }
                        // Phase 3 event on the first entry into scenes 36 to 39; it sets Phase 4,
                        // which turns their side exits into "SecondBattle".
                        case "Enter":
                            {
                                MessageWindow.Show("Saki", "Oh? Was this room unlocked at first?", "saki_nothing.png");
                                MessageWindow.Show("Maki", "No... You defeated my aunt just now, so the seal might have broken.", "maki_nothing.png");
                                MessageWindow.Show("Saki", "What? Was she your aunt?", "saki_surprised.png");
                                MessageWindow.Show("Maki", "Yes.", "maki_nothing.png");
                                MessageWindow.Show("Saki", "...so sorry.", "saki_uneasy.png");
                                MessageWindow.Show("Maki", "No problem. She must be happy, for she was relieved from such a ugly looks.", "maki_normal.png");
                                MessageWindow.Show("I'm a little confused...");
                                GameData.Phase = 4;
                                state = "Move/Reset";
                                break;
                            }
                        // Sets Phase 21, which blocks the exits of scenes 24, 26 and 27 and
                        // exposes the bloodstain in scene 27.
                        case "Enter_Yasu":
                            {
                                MessageWindow.Show("Saki", "!", "saki_surprised.png");
                                MessageWindow.Show("There're bloodstains all over the walls...");
                                MessageWindow.Show("That means...?");
                                GameData.Phase = 21;
                                state = "Move/Reset";
                                break;
                            }
                        //子供部屋の簞笥のコップ
                        case "Tansu_Kodomo":
                            {
                                // With Tansu_Masaki at 2, after the hidden writing has been read
                                // at the stove, the cup turns: Phase 17 opens room 40, and
                                // Tansu_Masaki 3 retires the stove. Otherwise only a message shows
                                // and the scene stays as built.
                                MessageWindow.Show("There is a toy cup.");
                                if (GameData.Tansu_Masaki == 2)
                                {
                                    MessageWindow.Show("Saki", "I got it!", "saki_normal.png");
                                    MessageWindow.Show("Saki \"spined\" the fixed cup.");
                                    MessageWindow.Show("Saki", "Oof..!", "saki_fight.png");
                                    MessageWindow.Show("Saki managed to turn it. The response said that something has worked.");
                                    GameData.Phase = 17;
                                    GameData.Tansu_Masaki = 3;
                                    state = "Move/Reset";
                                    // This break leaves the switch with "Move/Reset" and skips the
                                    // "Idle" assignment below.
                                    break;
                                }
                                else
                                    MessageWindow.Show("It seems fixed on the chest and I can't pick up it.");
                                state = "Idle";
                                break;
                            }
                        // First entry into scene 23 at Phase 15; it sets Phase 16.
                        case "Enter_Kodomo":
                            {
                                MessageWindow.Show("Something is on the chest...");
                                GameData.Phase = 16;
                                state = "Move/Reset";
                                break;
                            }
                        // Salt event from the cupboard in scene 22.
                        case "Salt":
                            {
                                MessageWindow.Show("It is unlocked now.");
                                MessageWindow.Show("Saki", "What is coming up ♪ What is coming up ♪", "saki_normal.png");
                                MessageWindow.Show("Maki", "There seems to be nothing special...", "maki_nothing.png");
                                MessageWindow.Show("Saki", "This is it!", "saki_normal.png");
                                MessageWindow.Show("Maki", "?", "maki_nothing.png");
                                using (var salt = new Picture())
                                {
                                    salt.pictureformat = DirectX.TransparentFormat;
                                    salt.width = 0.5f;
                                    salt.Reset("salt.png");
                                    salt.FadeIn(1000);
                                    Wait.Run(1000);
                                    MessageWindow.Show("Saki", "They say that salt will work on demons!", "saki_normal.png");
                                    MessageWindow.Show("Maki", "Oh, I see! It may help us.", "maki_nothing.png");
                                    MessageWindow.Show("You acquired salt.");
                                    salt.FadeOut(1000);
                                    Wait.Run(1000);
                                }
                                // Salt 1 turns the cupboard into a message and later decides the
                                // outcome of "Masaki_Battle_1".
                                GameData.Salt = 1;
                                state = "Move/Reset";
                                break;
                            }
                        // Phase 7 battle in the kitchen; a win sets Phase 8.
                        case "ThirdBattle":
                            {
                                mp3.Stop();
                                if (GameData.Hard == 0) Ghost.Add("moe_battle.png", 50, 10f, Ghost.Type.Avoid);
                                else if (GameData.Hard == 1) Ghost.Add("moe_battle.png", 80, 10f, Ghost.Type.ZigZag);
                                else if (GameData.Hard == 2) Ghost.Add("moe_battle.png", 80, 10f, Ghost.Type.Moe_K);
                                Ghost.Show();
                                using (var mp32 = new MP3("battlebgm1.mp3", true))
                                {
                                    mp32.Play();
                                    MessageWindow.Show("Saki", "Yike!", "saki_surprised.png");
                                    MessageWindow.Show("Maki", "Uh, my mother...", "maki_nothing.png");
                                    MessageWindow.Show("Maki's mother...");
                                    if (Ghost.Run())
                                    {
                                        mp32.Stop();
                                        mp3.Play();
                                        GameData.Phase = 8;
                                        state = "Move/Reset";
                                    }
                                    else
                                        state = "Title";
                                    break;
                                }
                            }
                        //戸棚の錠
                        case "Nankinjou":
                            {
                                // A four-dial combination lock on the cupboard, with dials stacked
                                // at x 0.78 from ones at the top to thousands at the bottom.
                                // Unlike "Numeron", the code is fixed and matches the 4989 named
                                // by the scroll in scene 29: ones 4, tens 9, hundreds 8, thousands
                                // 9. Opening sets Phase 7, and the rebuilt kitchen then starts the
                                // battle.
                                using (var background = new Picture())
                                using (var keta1 = new Picture())
                                using (var keta10 = new Picture())
                                using (var keta100 = new Picture())
                                using (var keta1000 = new Picture())
                                {
                                    // The lock's own regions replace the kitchen's; "Move/Reset"
                                    // after the loop restores them.
                                    ClickPoint.Clear();
                                    ClickPoint.Add("Go back", 0.5f, 0.97f, 0.85f, 0.065f, "Back");
                                    ClickPoint.Add("Rotate", 0.78f, 0.45f, 0.05f, 0.1f, "one");
                                    ClickPoint.Add("Rotate", 0.78f, 0.56f, 0.05f, 0.1f, "ten");
                                    ClickPoint.Add("Rotate", 0.78f, 0.67f, 0.05f, 0.1f, "hundred");
                                    ClickPoint.Add("Rotate", 0.78f, 0.78f, 0.05f, 0.1f, "thousand");
                                    ClickPoint.Add("Open", 0.78f, 0.2f, 0.2f, 0.2f, "open");

                                    background.height = 1f;
                                    background.Reset("nankinjou.jpg");

                                    var digit1 = 0;
                                    var digit10 = 0;
                                    var digit100 = 0;
                                    var digit1000 = 0;

                                    keta1.x = 0.78f;
                                    keta1.y = 0.45f;
                                    keta1.width = 0.05f;
                                    keta1.Reset(digit1.ToString());

                                    keta10.x = 0.78f;
                                    keta10.y = 0.56f;
                                    keta10.width = 0.05f;
                                    keta10.Reset(digit10.ToString());

                                    keta100.x = 0.78f;
                                    keta100.y = 0.67f;
                                    keta100.width = 0.05f;
                                    keta100.Reset(digit100.ToString());

                                    keta1000.x = 0.78f;
                                    keta1000.y = 0.78f;
                                    keta1000.width = 0.05f;
                                    keta1000.Reset(digit1000.ToString());

                                    // At Phase 5 the first visit only plays the dialogue and sets
                                    // Phase 6. The Break here makes the lock loop's first While
                                    // check fail, so the lock closes before any input, and the
                                    // cupboard must be clicked again.
                                    if (GameData.Phase == 5)
                                    {
                                        MessageWindow.Show("Saki", "Oh, it is locked.", "saki_nothing.png");
                                        MessageWindow.Show("Maki", "Ah, my mother locked it because my sister, Kozue (梢), was always playing with the cupboard.", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "I see. May I open it?", "saki_nothing.png");
                                        MessageWindow.Show("Maki", "I'm not a inhabitant of this house now, so you can do anything you like here.", "maki_nothing.png");
                                        MessageWindow.Show("Maki", "I think a hint on it is in tokonoma room.", "maki_surprised3.png");
                                        MessageWindow.Show("Saki", "It's the room where I found the sword! Okay.", "saki_normal.png");
                                        GameData.Phase = 6;
                                        Window.Break();
                                    }

                                    state = "Idle";
                                    while (Window.While())
                                    {
                                        switch (state)
                                        {
                                            // Back breaks and then continues, so the next While
                                            // check ends the loop.
                                            case "Back":
                                                Window.Break();
                                                continue;
                                            case "Idle":
                                                while (Window.While())
                                                {
                                                    state = ClickPoint.Run();
                                                    if (state != null) { Window.Break(); }
                                                    Window.Refresh();
                                                }
                                                continue;
                                            case "open":
                                                // The check reads the dials as ones, tens, hundreds,
                                                // thousands, so from top to bottom they must show 4,
                                                // 9, 8, 9.
                                                if (digit1 == 4 && digit10 == 9 && digit100 == 8 && digit1000 == 9)
                                                {
                                                    MessageWindow.Show("It opened.");
                                                    MessageWindow.Show("Woman", "What...are you...doing...here...?");
                                                    MessageWindow.Show("Saki", "?", "saki_nothing.png");
                                                    MessageWindow.Show("Maki", "Saki! Watch out!", "maki_mean.png");
                                                    GameData.Phase = 7;
                                                    Window.Break();
                                                    continue;
                                                }
                                                MessageWindow.Show("The number seems incorrect.");
                                                state = "Idle";
                                                // A wrong code leaves the lock open with the dials
                                                // as they are.
                                                continue;
                                        }
                                        // Dial states fall through to here; each pass then redraws
                                        // all four dials and goes back to "Idle".
                                        switch (state)
                                        {
                                            case "one": digit1++; if (digit1 == 10) digit1 = 0; break;
                                            case "ten": digit10++; if (digit10 == 10) digit10 = 0; break;
                                            case "hundred": digit100++; if (digit100 == 10) digit100 = 0; break;
                                            case "thousand": digit1000++; if (digit1000 == 10) digit1000 = 0; break;
                                        }
                                        keta1.Reset(digit1.ToString());
                                        keta10.Reset(digit10.ToString());
                                        keta100.Reset(digit100.ToString());
                                        keta1000.Reset(digit1000.ToString());
                                        state = "Idle";
                                    }
                                    state = "Move/Reset";
                                    break;
                                }
                            }
                        //雨戸
                        case "Amado":
                            {
                                // Three stages are stored in Amado. The first click notes the
                                // stuck shutter and relabels the region "Smash", the second plays
                                // the kick and sets 2, and after that clicks only show a message.
                                // The first two return through "Move/Reset" so the label is
                                // rebuilt; the last returns to "Idle".
                                switch (GameData.Amado)
                                {
                                    case 0:
                                        MessageWindow.Show("It won't open. I wonder if I could smash the window and open the shutter...");
                                        GameData.Amado = 1;
                                        state = "Move/Reset";
                                        break;
                                    case 1:
                                        using (var mp32 = new MP3("dann.mp3", false))
                                        {
                                            mp32.Play();
                                            MessageWindow.Show("Saki", "Here we go!", "saki_fight.png");
                                            MessageWindow.Show("I kicked the window with all my power, but it does not so much as crack.");
                                            MessageWindow.Show("Something invisible must be protecting...");
                                            MessageWindow.Show("Saki", "Ouch...", "saki_at_a_loss.png");
                                        }
                                        GameData.Amado = 2;
                                        state = "Move/Reset";
                                        break;
                                    case 2:
                                        MessageWindow.Show("It won't open.");
                                        state = "Idle";
                                        break;
                                }
                                break;
                            }
                        // Phase 23 event in scene 23. On Hard 2 the dialogue replaces the fight
                        // and Phase goes straight to 24; otherwise a battle follows, and a win
                        // sets 24. Either way the rebuild of scene 23 then starts "Ending".
                        case "Maki_Battle":
                            {
                                mp3.Stop();
                                using (var maki = new Picture())
                                {
                                    maki.width = 0.2f;
                                    maki.pictureformat = DirectX.TransparentFormat;
                                    maki.Reset("maki_battle.png");
                                    MessageWindow.Show("Saki", "Maki!", "saki_tired.png");
                                    MessageWindow.Show("...Something is wrong with her.");
                                    MessageWindow.Show("Saki", "!", "saki_surprised.png");
                                    MessageWindow.Show("Saki feeled the same indication as other demons gave off.");
                                    MessageWindow.Show("Saki", "...", "saki_uneasy.png");
                                    MessageWindow.Show("Saki", "Sorry...", "saki_uneasy.png");
                                    MessageWindow.Show("Saki", "I couldn't apologize to you...", "saki_uneasy.png");
                                    MessageWindow.Show("Not listening to Saki, Maki began to approach her.");
                                    //とても難しい
                                    if (GameData.Hard == 2)
                                    {
                                        Wait.Run(1000);
                                        MessageWindow.Show("...At that moment.");
                                        MessageWindow.Show("Saki", "...!", "saki_nothing.png");
                                        MessageWindow.Show("Saki", "Maki! Don't be silly!", "saki_mean.png");
                                        MessageWindow.Show("Something was wrong with the \"demon\".");
                                        MessageWindow.Show("Saki", "I know you are pretending demon!", "saki_mean.png");
                                        MessageWindow.Show("Saki throw the sword away.");
                                        MessageWindow.Show("Maki", "...");
                                        MessageWindow.Show("Maki", "...Yes...");
                                        MessageWindow.Show("The answer was the very Maki's voice.");
                                        using (var black = new Picture())
                                        {
                                            black.Reset("Black");
                                            black.FadeIn(2000);
                                            Wait.Run(2000);
                                        }
                                    }
                                }
                                // Hard 2 leaves here, so the battle below runs only on Hard 0 and
                                // 1.
                                if (GameData.Hard == 2)
                                {
                                    GameData.Phase = 24;
                                    state = "Move/Reset";
                                    break;
                                }
                                // The Hard 1 call passes the integer 3 where the other calls pass
                                // a float; C# converts it implicitly to 3f.
                                if (GameData.Hard == 0) Ghost.Add("maki_battle.png", 80, 15f, Ghost.Type.ZigZagStealth);
                                else if (GameData.Hard == 1) Ghost.Add("maki_battle.png", 80, 3, Ghost.Type.ZigZagJumpStealth);
                                Ghost.Show();
                                using (var mp32 = new MP3("battlebgm1.mp3", true))
                                {
                                    mp32.Play();
                                    if (Ghost.Run())
                                    {
                                        mp32.Stop();
                                        MessageWindow.Show("Saki", "Maki...", "saki_uneasy.png");
                                        MessageWindow.Show("Saki", "I did \"it\"...", "saki_uneasy.png");
                                        using (var black = new Picture())
                                        {
                                            black.Reset("Black");
                                            black.FadeIn(2000);
                                            Wait.Run(2000);
                                        }
                                        GameData.Phase = 24;
                                        state = "Move/Reset";
                                    }
                                    else
                                        state = "Title";
                                    break;
                                }
                            }
                        //窓の霊
                        case "WindowGhost":
                            {
                                // Small figure at the top of scene 18's window, shown with a sound
                                // and faded out.
                                using (var picture2 = new Picture())
                                using (var mp32 = new MP3("surprise.mp3", false))
                                {
                                    picture2.width = 0.05f;
                                    picture2.x = 0.48f;
                                    picture2.y = 0.285f;
                                    picture2.pictureformat = DirectX.TransparentFormat;
                                    picture2.Reset("windowghost.png");
                                    mp32.Play();
                                    Wait.Run(1000);
                                    picture2.FadeOut(500);
                                    Wait.Run(1000);
                                }
                                // Marks the event as seen and returns to "Idle", keeping the
                                // regions built by the move.
                                GameData.Windowghost = 1;
                                state = "Idle";
                                break;
                            }
                        case "Meet_Maki":
                            {
                                // Tenth-step event of Phase 1. The ghost picture changes into a
                                // standing picture through a fade-out and a fade-in started
                                // together, then Phase becomes 2, which arms the first battle in
                                // scenes 13 and 14.
                                using (var picture2 = new Picture())
                                {
                                    using (var picture3 = new Picture())
                                    {
                                        picture2.y = 0.6f;
                                        picture2.width = 0.3f;
                                        picture2.pictureformat = DirectX.TransparentFormat;
                                        picture2.Reset("maki_ghost.png");

                                        using (var mp32 = new MP3("surprise.mp3", false))
                                            mp32.PlaySync();

                                        MessageWindow.Show("Saki", "Yeow!", "saki_surprised2.png");
                                        MessageWindow.Show("Ghost", "Yipes!", "maki_surprised2.png");
                                        MessageWindow.Show("Saki", "...", "saki_nothing.png");
                                        MessageWindow.Show("Saki", "...You're a ghost.", "saki_nothing.png");
                                        MessageWindow.Show("Ghost", "Yes.", "maki_nothing.png");
                                        MessageWindow.Show("She must be...a ghost.");

                                        picture3.y = 0.6f;
                                        picture3.width = 0.3f;
                                        picture3.pictureformat = DirectX.TransparentFormat;
                                        picture3.Reset("maki_stand.png");
                                        // Both fades run over the same 500 ms wait, so the two
                                        // images cross-fade.
                                        picture2.FadeOut(500);
                                        picture3.FadeIn(500);
                                        Wait.Run(500);

                                        MessageWindow.Show("Saki", "...You don't disappear.", "saki_nothing.png");
                                        MessageWindow.Show("Ghost", "I can disappear. By the way, what's your name?", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "Oh, I'm Saki Sakurai. Nice to meet you.", "saki_normal.png");
                                        MessageWindow.Show("Ghost", "I'm Maki Sakurai (桜井 蒔). Oh, the sword is...", "maki_nothing.png");
                                        MessageWindow.Show("Maki noticed the sword Saki had in her hand.");
                                        MessageWindow.Show("Saki", "Ah, I borrowed this to guard myself. I'll return it.", "saki_normal.png");
                                        MessageWindow.Show("Maki", "...It would be better to have it with you.", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "Why?", "saki_nothing.png");
                                        MessageWindow.Show("Maki", "There're \"demons\" in this house.", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "\"Demons\"?", "saki_surprised3.png");
                                        MessageWindow.Show("It seems that ghosts varies in some kinds. As for Maki, she seems to be harmless.");
                                        MessageWindow.Show("Maki", "Yes. They attack us, and if we were killed, we'll be demons.", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "...", "saki_uneasy.png");
                                        MessageWindow.Show("Maki", "It is said that the sword can defeat ghosts. I think it is better than nothing.", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "Uh...I've never cut anybody down...", "saki_uneasy.png");
                                        MessageWindow.Show("Needless to say.");
                                        MessageWindow.Show("Saki", "Can you stay with me for a while?", "saki_uneasy.png");
                                        MessageWindow.Show("Maki", "Ah...yes, OK. I'm not so familiar with it too, though.", "maki_nothing.png");
                                    }
                                }
                                MessageWindow.Show("Maki is now coming with you.");
                                // Returns to "Idle", keeping the regions already built for this
                                // scene.
                                GameData.Phase = 2;
                                state = "Idle";
                                break;
                            }
                        //壁に空いた穴
                        case "Hole":
                            {
                                // The first click sets Hole 1 and relabels the region "Look in";
                                // the second plays the scare and sets Hole 2.
                                if (GameData.Hole == 0)
                                {
                                    MessageWindow.Show("It won't open. I can look into the hole.");
                                    GameData.Hole = 1;
                                }
                                else
                                {
                                    // The scare pictures use the "Pause" group, so they draw after
                                    // the main panel.
                                    using (var black = new Picture("Pause"))
                                    using (var face = new Picture("Pause"))
                                    using (var hole = new Picture("Pause"))
                                    using (var mp32 = new MP3("uwaaa.mp3", false))
                                    {
                                        Mouse.Hide();
                                        black.Reset("Black");
                                        face.x = 0.6f;
                                        face.y = 0.45f;
                                        face.height = 1.3f;
                                        face.Reset("face.jpg");
                                        face.Hide();
                                        hole.height = 1f;
                                        hole.pictureformat = DirectX.TransparentFormat;
                                        hole.Reset("hole.png");
                                        Wait.Run(500);
                                        mp32.Play();
                                        Wait.Run(500);
                                        face.FadeIn(500);
                                        Wait.Run(700);
                                        Mouse.Show();
                                    }
                                    MessageWindow.Show("...");
                                    MessageWindow.Show("I saw nothing!!");
                                    GameData.Hole = 2;
                                }
                                state = "Move/Reset";
                                break;
                            }
                        //床の間の刀
                        case "Katana":
                            {
                                // Sword event in scene 29 at Phase 0.
                                MessageWindow.Show("There's a sword displayed.");
                                MessageWindow.Show("Saki", "A genuine sword...?", "saki_uneasy.png");
                                MessageWindow.Show("Saki", "It seems heavy, but it might help me...", "saki_uneasy.png");
                                MessageWindow.Show("You acquired  a Japanese sword \"Ouka (桜華)\".");
                                // Phase 1 opens the first area, and Step starts counting from 0
                                // toward the "Meet_Maki" event.
                                GameData.Phase = 1;
                                GameData.Step = 0;
                                MessageWindow.Show("System", "\"Tweet\" is renewed.");
                                MessageWindow.Show("System", "\"Tweet\" on the pause menu shows what Saki is thinking now.");
                                state = "Move/Reset";
                                break;
                            }
                        //開かない扉への対応
                        case "SecondBattle":
                            {
                                // Phase 4 battle from the side exits of scenes 36 to 38; a win
                                // sets Phase 5, which makes the cupboard lead to the lock.
                                mp3.Stop();
                                MessageWindow.Show("Saki", "Ah? It won't open...", "saki_uneasy.png");
                                MessageWindow.Show("Maki", "Oh...there's a demon again...", "maki_nothing.png");
                                MessageWindow.Show("Saki", "Yes...I vaguely feel it.", "saki_at_a_loss.png");
                                if (GameData.Hard == 0) Ghost.Add("ann_battle.png", 50, 10f, Ghost.Type.Straight);
                                else if (GameData.Hard == 1) Ghost.Add("ann_battle.png", 50, 10f, Ghost.Type.Avoid);
                                else if (GameData.Hard == 2) Ghost.Add("ann_battle.png", 50, 10f, Ghost.Type.Ann_K);
                                Ghost.Show();
                                using (var mp32 = new MP3("battlebgm1.mp3", true))
                                {
                                    mp32.Play();
                                    if (Ghost.Run())
                                    {
                                        mp32.Stop();
                                        mp3.Play();
                                        MessageWindow.Show("Saki", "Is she also your family?", "saki_nothing.png");
                                        MessageWindow.Show("Maki", "Yup.", "maki_nothing.png");
                                        MessageWindow.Show("I shouldn't ask her about this so much.");
                                        MessageWindow.Show("Maki", "Not only they. All the ghosts in this house are the Sakurai family.", "maki_nothing.png");
                                        MessageWindow.Show("I decided not to ask you just now...");
                                        MessageWindow.Show("Saki", "Oh, are they?", "saki_surprised3.png");
                                        MessageWindow.Show("Maki", "Once upon a time, an incident happened, and everyone died...me, too.", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "You say as if it were nothing to you, but...it's so bloody, isn't it...?", "saki_at_a_loss.png");
                                        GameData.Phase = 5;
                                        state = "Move/Reset";
                                    }
                                    else
                                        state = "Title";
                                    break;
                                }
                            }
                        case "FirstBattle":
                            {
                                // Phase 2 battle entered from scenes 13 and 14; a win sets Phase
                                // 3, which opens scenes 36 to 39.
                                mp3.Stop();
                                MessageWindow.Show("Maki", "Uh...?", "maki_nothing.png");
                                MessageWindow.Show("Saki", "What?", "saki_surprised3.png");
                                MessageWindow.Show("Maki", "There seems to be a demon...", "maki_nothing.png");
                                MessageWindow.Show("Saki", "Really？", "saki_at_a_loss.png");
                                MessageWindow.Show("Maki", "Level the sword at her!", "maki_mean.png");
                                MessageWindow.Show("System", "Defeat the demon. You can nothing but to battle until it finishes.");
                                MessageWindow.Show("System", "*Click to flourish the sword.\n*Damon's stamina will be shown on its weak spot.\n*The ring will be blue when in your reach.");
                                if (GameData.Hard == 0) Ghost.Add("kaede_battle.png", 30, 5f, Ghost.Type.Straight);
                                else if (GameData.Hard == 1) Ghost.Add("kaede_battle.png", 50, 10f, Ghost.Type.Straight);
                                else if (GameData.Hard == 2) Ghost.Add("kaede_battle.png", 50, 10f, Ghost.Type.Kaede_K);
                                Ghost.Show();
                                //戦闘呼び出し
                                using (var mp32 = new MP3("battlebgm1.mp3", true))
                                {
                                    mp32.Play();
                                    if (Ghost.Run())
                                    {
                                        mp32.Stop();
                                        mp3.Play();
                                        MessageWindow.Show("Saki", "Huff, huff...", "saki_tired.png");
                                        MessageWindow.Show("Maki", "Good Job!", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "I think you're better at this.", "saki_tired.png");
                                        MessageWindow.Show("Maki", "Ah...unfortunately, ghosts can't defeat them with it.", "maki_uneasy.png");
                                        MessageWindow.Show("Saki", "Oh, I see...", "saki_uneasy.png");
                                        MessageWindow.Show("System", "You'll recover from the damage after defeating the demon, so the damage doesn't affect the next battle.");
                                        GameData.Phase = 3;
                                        state = "Move/Reset";
                                    }
                                    else
                                        state = "Title";
                                    break;
                                }
                            }
                        //メッセージ
                        case "Message":
                            {
                                // Shows the text after the slash and returns to "Idle" with the
                                // current scene's click points untouched.
                                MessageWindow.Show(GetParam(state));
                                state = "Idle";
                                break;
                            }
                        //一時停止
                        case "Pause":
                            {
                                // Pause menu items in display order; their array positions fix
                                // which state a click selects.
                                var names2 = new string[] { "Tweet", "Map", "Save", "Title" };
                                var pictures2 = new Picture[names2.GetLength(0)];

                                // All menu pictures go into the "Pause" group so they draw over
                                // the scene; leaving the using block removes them.
                                using (var pause = new Picture("Pause"))
                                using (var item1 = new Picture("Pause"))
                                using (var item2 = new Picture("Pause"))
                                using (var item3 = new Picture("Pause"))
                                using (var item4 = new Picture("Pause"))
                                {
                                    //メニュー描画物
                                    pictures2[0] = item1;
                                    pictures2[1] = item2;
                                    pictures2[2] = item3;
                                    pictures2[3] = item4;

                                    pause.height = 1f;
                                    pause.Reset("menu.jpg");
                                    for (var i = 0; i < names2.GetLength(0); i++)
                                    {
                                        pictures2[i].width = 0f;
                                        pictures2[i].height = 0.1f;
                                        switch (i)
                                        {
                                            case 0: pictures2[i].y = 0.3f; break;
                                            case 1: pictures2[i].y = 0.42f; break;
                                            case 2: pictures2[i].y = 0.54f; break;
                                            case 3: pictures2[i].y = 0.66f; break;
                                        }
                                        pictures2[i].pictureformat = DirectX.TransparentFormat;
                                        pictures2[i].Reset(names2[i]);
                                    }

                                    //1度でもセーブしたか
                                    var save = false;
                                    // The mouse is freed while the menu is open and locked again
                                    // only by "Return".
                                    Window.MouseUnLock();
                                    pause.FadeIn(1000);
                                    foreach (var picture2 in pictures2) picture2.FadeIn(1000);
                                    Wait.Run(1000);

                                    using (var cursor = new Picture("Pause"))
                                    {
                                        cursor.width = 0f;
                                        cursor.height = 0.1f;
                                        cursor.pictureformat = DirectX.TransparentFormat;
                                        cursor.Hide();
                                        cursor.Reset("cursor.png");

                                        state = "Idle";
                                        // The menu's own state machine; "Title" and "Return" break
                                        // out of it, and the other states go back to "Idle".
                                        while (Window.While())
                                            switch (state)
                                            {
                                                case "Idle":
                                                    {
                                                        while (Window.While())
                                                        {
                                                            cursor.Hide();
                                                            foreach (var picture2 in pictures2)
                                                                if (picture2.Contains(Mouse.PointF))
                                                                {
                                                                    cursor.Show();
                                                                    cursor.y = picture2.y;
                                                                }

                                                            // Unlike the title menu these are separate ifs, but
                                                            // the items are 0.12 apart and 0.1 tall, so one
                                                            // click can match only one of them.
                                                            if (Mouse.LeftClickTrigger)
                                                            {
                                                                if (pictures2[0].Contains(Mouse.PointF)) { state = "Tweet"; Window.Break(); }
                                                                if (pictures2[1].Contains(Mouse.PointF)) { state = "Map"; Window.Break(); }
                                                                if (pictures2[2].Contains(Mouse.PointF)) { state = "Save"; Window.Break(); }
                                                                if (pictures2[3].Contains(Mouse.PointF)) { state = "Title"; Window.Break(); }
                                                            }
                                                            // A right click closes the menu.
                                                            if (Mouse.RightClickTrigger) { state = "Return"; Window.Break(); }
                                                            Window.Refresh();
                                                        }
                                                        cursor.Hide();
                                                        break;
                                                    }
                                                case "Tweet":
                                                    {
                                                        //プレイヤーの手帳
                                                        switch (GameData.Phase)
                                                        {
                                                            // Shows a progress note chosen by Phase; Phases 7
                                                            // and 24 have no entry and show nothing, and Phases
                                                            // 14 and 15 share one.
                                                            case 0:
                                                                MessageWindow.Show("Saki", "I entered a house named \"Sakurai\", which seemed to be my uncle's house.");
                                                                MessageWindow.Show("Saki", "Then I got locked in the house... What should I do? I'm scared.");
                                                                MessageWindow.Show("Saki", "All I can do is just wandering... I hope I don't come across ghosts or so.");
                                                                break;
                                                            case 1:
                                                                MessageWindow.Show("Saki", "While exploring, I found a Japanese sword in the tokonoma (床の間) room.");
                                                                MessageWindow.Show("Saki", "I picked it up, but I don't need it for the moment.");
                                                                MessageWindow.Show("Saki", "Maybe I should wander again...");
                                                                break;
                                                            case 2:
                                                                MessageWindow.Show("Saki", "I met a ghost girl, Maki, and she's still here.");
                                                                MessageWindow.Show("Saki", "She seems one of the family of this house. She may be a girl of my age, but gentler than I.");
                                                                MessageWindow.Show("Saki", "While Maki is a harmless ghost, she says that there are demons, which attack us.");
                                                                MessageWindow.Show("Saki", "So horrible... I wish they don't appear in front of me.");
                                                                break;
                                                            case 3:
                                                                MessageWindow.Show("Saki", "It is incredible!");
                                                                MessageWindow.Show("Saki", "I battled against a demon in corridor. I managed to defeat it by flourishing the sword...");
                                                                MessageWindow.Show("Saki", "Are there many demons like that? No way...");
                                                                break;
                                                            case 4:
                                                                MessageWindow.Show("Saki", "Maki says that the ghost I just defeated was her aunt!");
                                                                MessageWindow.Show("Saki", "But she says her aunt will be happy now. Is this mean ghosts are also suffering?");
                                                                MessageWindow.Show("Saki", "Maki is not a demon, but to be sure she's a ghost. Then...");
                                                                MessageWindow.Show("Saki", "...");
                                                                break;
                                                            case 5:
                                                                MessageWindow.Show("Saki", "A suicide of an entire family...");
                                                                MessageWindow.Show("Saki", "It seems nothing to Maki, I should not ask her about this.");
                                                                MessageWindow.Show("Saki", "By the way, if defeating ghosts breaks the seals, any of the rooms must have unlocked now.");
                                                                MessageWindow.Show("Saki", "...then, if I defeat all the ghosts...?");
                                                                break;
                                                            case 6:
                                                                MessageWindow.Show("Saki", "The cupboard was locked to prevent mischief.");
                                                                MessageWindow.Show("Saki", "It seems very inconvent... Kozue must have been so naughty.");
                                                                MessageWindow.Show("Saki", "Maki says that the number is in the room I got the sword. Let's go.");
                                                                break;
                                                            case 8:
                                                                MessageWindow.Show("Saki", "Hardly had I unlocked the cupboard before I was attacked by Maki's mother.");
                                                                MessageWindow.Show("Saki", "It may well be unforgettable to her. Is there anything special in it?");
                                                                MessageWindow.Show("Saki", "I wonder if any rooms has been unlocked. Let's check.");
                                                                break;
                                                            case 9:
                                                                MessageWindow.Show("Saki", "Maki's cousin, Sou, crossed in front of me.");
                                                                MessageWindow.Show("Saki", "What would be there...?");
                                                                break;
                                                            case 10:
                                                                MessageWindow.Show("Saki", "The graffiti on the left wall says, just \"Come\".");
                                                                MessageWindow.Show("Saki", "Accoring to the arrow, is it about the wooden door over there...?");
                                                                break;
                                                            case 11:
                                                                MessageWindow.Show("Saki", "I got a key to Maki's grandfather's room.");
                                                                MessageWindow.Show("Saki", "There's no reason I have to go, but I have nothing to do else.");
                                                                break;
                                                            case 12:
                                                                MessageWindow.Show("Saki", "Nothing special was in the grandfather's room.");
                                                                MessageWindow.Show("Saki", "Hmm...What should I do? Scarcely do I think the front door is already open...");
                                                                break;
                                                            case 13:
                                                                MessageWindow.Show("Saki", "My attack had no effect on Maki's grandfather.");
                                                                MessageWindow.Show("Saki", "The salt saved me, but if it were not for that...?");
                                                                MessageWindow.Show("Saki", "Anyway, something seems to be in the bathroom. Let's go.");
                                                                break;
                                                            case 14:
                                                            case 15:
                                                                MessageWindow.Show("Saki", "I got the doorknob of the nursery. Kozue seems to have brought it there.");
                                                                MessageWindow.Show("Saki", "By the way, the incident is so horrible...");
                                                                MessageWindow.Show("Saki", "I happened to know it after all. I feel deeply for Maki in this situation.");
                                                                break;
                                                            case 16:
                                                                MessageWindow.Show("Saki", "There was a artificial toy cup on the chest.");
                                                                MessageWindow.Show("Saki", "What is it for...?");
                                                                break;
                                                            case 17:
                                                                MessageWindow.Show("Saki", "The cup was to be turned! Never did I dream so.");
                                                                MessageWindow.Show("Saki", "Something seems to have worked, but where is it?");
                                                                MessageWindow.Show("Saki", "There's no changes in the room...");
                                                                break;
                                                            case 18:
                                                                MessageWindow.Show("Saki", "The toy cup seems to be connected to the door right below the nursery!");
                                                                MessageWindow.Show("Saki", "No sooner had I entered the room than Maki's father attacked us.");
                                                                MessageWindow.Show("Saki", "There's a chest in the room. Is there something precious in it?");
                                                                break;
                                                            case 19:
                                                                MessageWindow.Show("Saki", "The drawer was locked with a puzzle.");
                                                                MessageWindow.Show("Saki", "Maki tells me to turn \"喰\" into 4, but how?");
                                                                MessageWindow.Show("Saki", "I'm getting bored...");
                                                                break;
                                                            case 20:
                                                                MessageWindow.Show("Saki", "Almost nothing was in the secure drawer.");
                                                                MessageWindow.Show("Saki", "I'm at a loss. Have I entered all the rooms?");
                                                                break;
                                                            case 21:
                                                                MessageWindow.Show("Saki", "The north room was unlocked, which were so many bloodstains.");
                                                                MessageWindow.Show("Saki", "I don't want to think what happened here.");
                                                                break;
                                                            case 22:
                                                                MessageWindow.Show("Saki", "I must apologize to Maki...");
                                                                break;
                                                            case 23:
                                                                MessageWindow.Show("Saki", "I have to meet Maki...now...!");
                                                                break;
                                                        }
                                                        state = "Idle";
                                                        break;
                                                    }
                                                case "Map":
                                                    {
                                                        // Draws a floor plan with an arrow for the current
                                                        // scene over a darkened panel, waits for a left
                                                        // click, then fades everything out.
                                                        using (var black = new Picture("Pause"))
                                                        using (var map = new Picture("Pause"))
                                                        using (var arrow = new Picture("Pause"))
                                                        {
                                                            black.Reset("Black");
                                                            black.FadeIn(1000, 128);
                                                            Wait.Run(1000);
                                                            map.pictureformat = DirectX.TransparentFormat;
                                                            //簡易見取り図 矢印の配置
                                                            if (GameData.Scene == 21 || GameData.Scene == 23 || GameData.Scene == 42)
                                                                map.Reset("map2f.png");
                                                            else
                                                                map.Reset("map1f.png");
                                                            map.FadeIn(500);
                                                            arrow.width = 0.03f;
                                                            // Scenes that share a spot on the plan share an
                                                            // arrow position. Scenes 21, 23 and 42 use the
                                                            // second-floor plan. Scenes 23 and 40 set only x, so
                                                            // their y stays at the picture's default.
                                                            if (GameData.Scene == 1 || GameData.Scene == 2 || GameData.Scene == 3) { arrow.x = 0.43f; arrow.y = 0.83f; }
                                                            else if (GameData.Scene == 4 || GameData.Scene == 5 || GameData.Scene == 6) { arrow.x = 0.42f; arrow.y = 0.25f; }
                                                            else if (GameData.Scene == 7 || GameData.Scene == 8) { arrow.x = 0.125f; arrow.y = 0.25f; }
                                                            else if (GameData.Scene == 9 || GameData.Scene == 10) { arrow.x = 0.125f; arrow.y = 0.81f; }
                                                            else if (GameData.Scene == 11 || GameData.Scene == 12) { arrow.x = 0.43f; arrow.y = 0.55f; }
                                                            else if (GameData.Scene == 13 || GameData.Scene == 14) { arrow.x = 0.125f; arrow.y = 0.55f; }
                                                            else if (GameData.Scene == 15 || GameData.Scene == 16 || GameData.Scene == 43) { arrow.x = 0.73f; arrow.y = 0.25f; }
                                                            else if (GameData.Scene == 17 || GameData.Scene == 18) { arrow.x = 0.73f; arrow.y = 0.53f; }
                                                            else if (GameData.Scene == 19 || GameData.Scene == 20 || GameData.Scene == 35) { arrow.x = 0.75f; arrow.y = 0.8f; }
                                                            else if (GameData.Scene == 22) { arrow.x = 0.845f; arrow.y = 0.7f; }
                                                            else if (GameData.Scene == 23) { arrow.x = 0.62f; }
                                                            else if (GameData.Scene == 24 || GameData.Scene == 25 || GameData.Scene == 26 || GameData.Scene == 27) { arrow.x = 0.27f; arrow.y = 0.44f; }
                                                            else if (GameData.Scene == 28 || GameData.Scene == 29 || GameData.Scene == 30 || GameData.Scene == 31) { arrow.x = 0.27f; arrow.y = 0.65f; }
                                                            else if (GameData.Scene == 36 || GameData.Scene == 37 || GameData.Scene == 38 || GameData.Scene == 39) { arrow.x = 0.59f; arrow.y = 0.65f; }
                                                            else if (GameData.Scene == 40) { arrow.x = 0.62f; }
                                                            else if (GameData.Scene == 32) { arrow.x = 0.845f; arrow.y = 0.52f; }
                                                            else if (GameData.Scene == 41) { arrow.x = 0.845f; arrow.y = 0.38f; }
                                                            else if (GameData.Scene == 42) { arrow.x = 0.75f; arrow.y = 0.39f; }
                                                            else if (GameData.Scene == 33 || GameData.Scene == 34) { arrow.x = 0.845f; arrow.y = 0.23f; }
                                                            arrow.pictureformat = DirectX.TransparentFormat;
                                                            // Each scene points the arrow in the direction it
                                                            // faces; any scene not listed in the first three
                                                            // groups gets the down arrow.
                                                            if (GameData.Scene == 1 || GameData.Scene == 4 || GameData.Scene == 15 || GameData.Scene == 20 || GameData.Scene == 25 || GameData.Scene == 29 || GameData.Scene == 37 || GameData.Scene == 42)
                                                                arrow.Reset("arrowleft.png");
                                                            else if (GameData.Scene == 2 || GameData.Scene == 6 || GameData.Scene == 7 || GameData.Scene == 10 || GameData.Scene == 24 || GameData.Scene == 28 || GameData.Scene == 33 || GameData.Scene == 36 || GameData.Scene == 43)
                                                                arrow.Reset("arrowright.png");
                                                            else if (GameData.Scene == 3 || GameData.Scene == 9 || GameData.Scene == 11 || GameData.Scene == 13 || GameData.Scene == 17 || GameData.Scene == 19 || GameData.Scene == 22 || GameData.Scene == 27 || GameData.Scene == 31 || GameData.Scene == 32 || GameData.Scene == 39 || GameData.Scene == 40)
                                                                arrow.Reset("arrowup.png");
                                                            else
                                                                arrow.Reset("arrowdown.png");
                                                            Wait.Run(500);
                                                            while (Window.While())
                                                            {
                                                                if (Mouse.LeftClickTrigger) Window.Break();
                                                                Window.Refresh();
                                                            }
                                                            arrow.FadeOut(1000);
                                                            map.FadeOut(1000);
                                                            black.FadeOut(1000, 128);
                                                            Wait.Run(1000);
                                                        }

                                                        state = "Idle";
                                                        break;
                                                    }
                                                case "Save":
                                                    {
                                                        // Saving writes the whole GameData record, including
                                                        // Scene and Phase, replacing the earlier file.
                                                        if (MessageWindow.Ask("System", "The record will be overwritten. Are you sure you want to save?"))
                                                        {
                                                            GameData.Save();
                                                            save = true;
                                                            MessageWindow.Show("System", "Save is completed.");
                                                        }
                                                        state = "Idle";
                                                        break;
                                                    }
                                                case "Title":
                                                    {
                                                        // Quitting skips the warning only if the player
                                                        // saved during this visit to the menu. The Break
                                                        // inside the fade leaves state "Title", which ends
                                                        // the pause loop and then, on the next Map pass, the
                                                        // Map loop.
                                                        if (save || MessageWindow.Ask("System", "The progress will be lost if you quit without save. Are you sure you want to quit?"))
                                                        {
                                                            using (var black = new Picture("Pause"))
                                                            {
                                                                black.Reset("Black");
                                                                black.FadeIn(2000);
                                                                Wait.Run(2000);
                                                                Window.Break();
                                                            }
                                                        }
                                                        else
                                                            state = "Idle";
                                                        break;
                                                    }
                                                case "Return":
                                                    {
                                                        pause.FadeOut(1000);
                                                        foreach (var picture2 in pictures2) picture2.FadeOut(1000);

                                                        // The mouse is locked again before returning; the
                                                        // Break then resumes the Map loop in "Idle" with the
                                                        // scene's regions intact.
                                                        Window.MouseLock();
                                                        Wait.Run(1000);
                                                        state = "Idle";
                                                        Window.Break();
                                                        break;
                                                    }
                                            }
                                    }
                                }
                                // Leaving the using block disposes the menu pictures however the
                                // menu closed.
                                break;
                            }
                        //血痕を調べた時
                        case "Yasu_Battle":
                            {
                                // Phase 21 event from the bloodstain in scene 27. A win sets Phase
                                // 22, which turns scene 19 into the second boss encounter.
                                MessageWindow.Show("The bloodstain looks like a shadow of a man...");
                                MessageWindow.Show("What happened here...?");
                                Wait.Run(1000);
                                MessageWindow.Show("Saki", "...?", "saki_surprised3.png");
                                MessageWindow.Show("All of a sudden, she felt someone coming up.");
                                mp3.Stop();

                                if (GameData.Hard == 0) Ghost.Add("yasu_battle.png", 100, 15f, Ghost.Type.ZigZagAlwaysStealth);
                                else if (GameData.Hard == 1) Ghost.Add("yasu_battle.png", 150, 20f, Ghost.Type.ZigZagJump);
                                else if (GameData.Hard == 2) Ghost.Add("yasu_battle.png", 150, 20f, Ghost.Type.Yasu_K);
                                Ghost.Show();
                                using (var mp32 = new MP3("battlebgm1.mp3", true))
                                {
                                    mp32.Play();
                                    // The hint appears only on Hard 0, where the enemy type
                                    // differs from the other difficulties.
                                    if (GameData.Hard == 0) {
                                      MessageWindow.Show("Maki", "Hmm...", "maki_mean.png");
                                      MessageWindow.Show("Maki", "He disappears when you're not pointing at him. Be careful!", "maki_mean.png");
                                    }
                                    if (Ghost.Run())
                                    {
                                        mp32.Stop();
                                        MessageWindow.Show("Saki", "Huff...", "saki_tired.png");
                                        MessageWindow.Show("Maki", "Yasu was so strong!", "maki_normal.png");
                                        MessageWindow.Show("Saki", "...", "saki_blue.png");
                                        MessageWindow.Show("Maki", "Saki?", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "I'm tired of this...", "saki_blue.png");
                                        MessageWindow.Show("Maki", "What's the matter...?", "maki_nothing.png");
                                        MessageWindow.Show("Saki", "I got locked in here just because I mistook the house, and...", "saki_blue.png");
                                        MessageWindow.Show("Saki", "Then nonexistent people attack me, and?", "saki_blue.png");
                                        MessageWindow.Show("Saki", "The \"special\" thing protected with puzzles were girl's magazine? Enough already!", "saki_blue.png");
                                        MessageWindow.Show("Saying so, Saki burst into tears.");
                                        MessageWindow.Show("Maki", "...", "maki_uneasy.png");
                                        MessageWindow.Show("Maki", "I understand how you feel. You may well feel so to be caught in such a trouble...", "maki_uneasy.png");
                                        MessageWindow.Show("Maki", "For I also suffered as much as you for a long time...", "maki_uneasy.png");
                                        MessageWindow.Show("Saki", "...", "saki_blue.png");
                                        if (GameData.Hard == 1) {
                                          MessageWindow.Show("Maki put something in Saki's hand.");
                                        }
                                        MessageWindow.Show("Maki", "I'm sorry...", "maki_uneasy.png");
                                        MessageWindow.Show("Maki left the room.");
                                        using (var black = new Picture())
                                        {
                                            black.Reset("Black");
                                            black.FadeIn(2000);
                                            Wait.Run(2000);
                                            MessageWindow.Show("...");
                                            MessageWindow.Show("I was wrong. Why was I so furious?");
                                            MessageWindow.Show("Maki must be suffering far more than I! Since the time she was killed long ago...");
                                            MessageWindow.Show("It is I who have to apologize, not Maki!");
                                            black.FadeOut(2000);
                                            Wait.Run(2000);
                                        }
                                        MessageWindow.Show("I must find Maki...");
                                        // On Hard 1 the doll is given here, and the Hard 1 ending
                                        // shows it again.
                                        if (GameData.Hard == 1)
                                        {
                                            MessageWindow.Show("Then, she realized something is in her hand.");
                                            using (var doll = new Picture())
                                            {
                                                doll.width = 0.5f;
                                                doll.pictureformat = DirectX.TransparentFormat;
                                                doll.Reset("doll.png");
                                                doll.FadeIn(1000);
                                                Wait.Run(1000);
                                                MessageWindow.Show("It was a doll of Maki. Did she give it to me as a charm...?");
                                                MessageWindow.Show("Saki put it in her pocket for now.");
                                                doll.FadeOut(1000);
                                                Wait.Run(1000);
                                            }
                                        }
                                        mp3.Play();
                                        // Phase 22 makes the rebuild of scene 19 start
                                        // "Masaki_Battle_2".
                                        GameData.Phase = 22;
                                        state = "Move/Reset";
                                    }
                                    else
                                        state = "Title";
                                    break;
                                }
                            }
                        case "Masaki_Battle_2":
                            {
                                // Phase 22 battle in scene 19; unlike the first encounter, its
                                // outcome follows Ghost.Run.
                                mp3.Stop();
                                if (GameData.Hard == 0) Ghost.AddBoss("masaki_battle.png", 100, 15f, Ghost.Type.ZigZagJump);
                                else if (GameData.Hard == 1) Ghost.AddBoss("masaki_battle.png", 200, 20f, Ghost.Type.ZigZagStealth);
                                else if (GameData.Hard == 2) Ghost.AddBoss("masaki_battle.png", 200, 20f, Ghost.Type.Masaki_K);
                                Ghost.Show();
                                using (var mp32 = new MP3("battlebgm1.mp3", true))
                                {
                                    mp32.Play();
                                    MessageWindow.Show("Saki", "Maki's grandfather...", "saki_mean.png");
                                    MessageWindow.Show("Saki", "I need Meki, so I must pass here!", "saki_mean.png");
                                    if (Ghost.Run())
                                    {
                                        mp32.Stop();
                                        mp3.Play();
                                        // Phase 23 arms the "Maki_Battle" event in scene 23.
                                        GameData.Phase = 23;
                                        state = "Move/Reset";
                                    }
                                    else
                                        state = "Title";
                                    break;
                                }
                            }
                        case "Shigeru_Battle":
                            {
                                // Phase 17 battle on entering room 40.
                                mp3.Stop();
                                if (GameData.Hard == 0) Ghost.Add("shigeru_battle.png", 50, 15f, Ghost.Type.ZigZag);
                                else if (GameData.Hard == 1) Ghost.Add("shigeru_battle.png", 100, 20f, Ghost.Type.ZigZagAlwaysStealth);
                                else if (GameData.Hard == 2) Ghost.Add("shigeru_battle.png", 100, 20f, Ghost.Type.Shigeru_K);
                                Ghost.Show();
                                using (var mp32 = new MP3("battlebgm1.mp3", true))
                                {
                                    mp32.Play();
                                    if (Ghost.Run())
                                    {
                                        mp32.Stop();
                                        mp3.Play();
                                        MessageWindow.Show("Saki", "Now, let's open the drawers!", "saki_normal.png");
                                        MessageWindow.Show("This was pritected by such a mechanism. Something special must be in them.");
                                        // Phase 18 makes the gadget show its explanation the first
                                        // time the lock opens.
                                        GameData.Phase = 18;
                                        state = "Move/Reset";
                                    }
                                    else
                                        state = "Title";
                                    break;
                                }
                            }
                    }
                }
            }
            // Leaving the house clears the click points left by the last scene and hides the
            // shadow.
            ClickPoint.Clear();
            Shadow.Hide();
            // Map hands control back to the title screen whichever way its loop ended.
            return "Title";
        }
    }
}
