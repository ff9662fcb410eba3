/*
 * Runs the whole game. Main calls Init, then loops over scene methods, each of which returns the
 * name of the scene to run next, until "End" stops the loop; Dest then shuts down. The nested
 * Picture class sorts every picture into a named draw group. GameData holds the eleven progress
 * counters that every scene method reads and writes. Scene methods pass their next step along as
 * comma-separated tag strings, which GetState and GetParam split.
 */
using System;
using System.IO;
using System.Collections;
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
        [STAThread]
        static void Main()
        {
            // Any exception that escapes a scene is logged and swallowed, so Dest still runs and
            // SystemData is still saved.
            try
            {
                Init();
                string tag = "Opening";
                // Window.Break makes the Window.While loop that is polling stop at its next check.
                // Every scene loop in the game ends this way, and here the "End" case uses it to
                // stop the main loop.
                while (Window.While())
                {
                    // Opening returns "Title", and Map always returns "Title". Title returns
                    // whatever tag it holds when its own loop ends, which is "Map" to play or
                    // "End" to quit.
                    switch (tag)
                    {
                        case "Opening": tag = Opening(); break;
                        case "Title": tag = Title(); break;
                        case "Map": tag = Map(); break;
                        case "End": Window.Break(); break;
                    }
                }
            }
            catch (Exception e) { Logger.Log(e.ToString()); }
            Dest();
        }

        /// <summary>
        /// Returns the text before the first comma, so "Move,19" gives "Move". A tag with no comma
        /// is returned whole, which is how plain tags such as "Idle" are dispatched.
        /// </summary>
        static string GetState(string str)
        {
            return str.Split(',')[0];
        }
        /// <summary>
        /// Returns the second comma-separated field, so "Move,19" gives "19". The tag must contain
        /// a comma, or index 1 throws IndexOutOfRangeException. Text after a second comma is
        /// dropped, so "Message,a,b" yields only "a".
        /// </summary>
        static string GetParam(string str)
        {
            return str.Split(',')[1];
        }

        /// <summary>
        /// The splash stays up while archives load, and DirectX.Check may change the window size
        /// and mode through its ref arguments before the window is built. "Program" is registered
        /// first, so it becomes the default picture group. "Pause" is registered after Ghost,
        /// ClickPoint and Shadow are initialised, so its pictures are drawn by the later
        /// subscription of the draw handler.
        /// </summary>
        static void Init()
        {
            Splash.Show();
            ArchiveManager.Init();
            DirectX.Check(ref SystemData.windowsize, ref SystemData.windowed);
            Window.Init("記憶",SystemData.windowsize, SystemData.windowed);
            DirectX.Init1(Window.Form);
            Splash.Close();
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

        /// <summary>
        /// Only SystemData is saved here. Game progress is written only by the explicit
        /// GameData.Save calls in the pause menu and the ending.
        /// </summary>
        static void Dest()
        {
            SystemData.Save();
            Window.Dispose();
            ArchiveManager.Clear();
        }

        /// <summary>
        /// Picture subclass that files each instance into a named group and draws the groups
        /// through a handler on Window.Components.
        /// </summary>
        class Picture : Kioku.Picture
        {
            /// <summary>
            /// Maps each group name to an ArrayList of its pictures, kept in creation order.
            /// </summary>
            private static Hashtable pictures;
            /// <summary>
            /// Group names in registration order; count indexes into this list.
            /// </summary>
            private static ArrayList names;
            /// <summary>
            /// Index of the group that the next handler call will draw.
            /// </summary>
            private static int count;
            /// <summary>
            /// The first group registered; the parameterless constructor adds pictures to it.
            /// </summary>
            private static string defaultname;
            static Picture() 
            {
                pictures = new Hashtable();
                names = new ArrayList();
                count = 0;
            }

            /// <summary>
            /// Each call adds one more subscription of the same handler. With "Program" and "Pause"
            /// registered, one raise of Window.Components runs the handler twice: count 0 draws
            /// "Program", count 1 draws "Pause", and count wraps back to 0. Pause pictures
            /// therefore land over game pictures. Registering a name twice makes Hashtable.Add
            /// throw.
            /// </summary>
            public static void Init(string name)
            {
                pictures.Add(name, new ArrayList());
                names.Add(name);
                if (names.Count == 1)
                {
                    defaultname = name;
                }
                Window.Components += Window_Components;
            }

            /// <summary>
            /// Needs at least one Init first. Otherwise defaultname is null, and the Hashtable
            /// lookup with a null key throws.
            /// </summary>
            public Picture()
            {
                ((ArrayList)pictures[defaultname]).Add(this);
            }

            /// <summary>
            /// The group must already be registered. An unknown name looks up null, and the cast
            /// list then fails on Add.
            /// </summary>
            public Picture(string name)
            {
                ((ArrayList)pictures[name]).Add(this);
            }

            /// <summary>
            /// Pictures in one group are drawn in list order, so one created later is drawn over
            /// earlier ones. For example, a black fade made after the map background covers that
            /// background.
            /// </summary>
            private static void Window_Components(object sender, EventArgs e)
            {
                foreach (Picture picture in ((ArrayList)pictures[names[count]]))
                {
                    picture.Draw();
                }
                count++;
                if (count == names.Count) { count = 0; }
            }

            /// <summary>
            /// Removes the picture from the first group that holds it. A picture is only ever added
            /// to one group, so the break is enough.
            /// </summary>
            public override void Dispose()
            {
                base.Dispose();
                foreach (string name in names)
                {
                    if (((ArrayList)pictures[name]).Contains(this))
                    {
                        ((ArrayList)pictures[name]).Remove(this);
                        break;
                    }
                }
            }

                    
        }

        /// <summary>
        /// Eleven int slots, named by the properties below, hold the location, the story phase, the
        /// item flags and the difficulty. They are stored as raw 32-bit integers.
        /// </summary>
        private class GameData
        {

            private static int[] values;
            static GameData() 
            { 
                values = new int[11]; 
            }

            /// <summary>
            /// Writes the eleven values in index order, 44 bytes in all, and replaces any existing
            /// file. The Data folder must already exist, or FileMode.Create throws.
            /// </summary>
            public static void Save()
            {
                using (FileStream fs = new FileStream("Data\\Game.sav", FileMode.Create))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        foreach (int value in values)
                        {
                            bw.Write(value);
                        }
                    }
                }
            }

            /// <summary>
            /// Zeroes every slot except Cleared, so unlocked difficulties survive a new game. Hard
            /// also drops to 0, and callers set it afterwards.
            /// </summary>
            public static void Reset()
            {
                int cleared = Cleared;
                for (int i = 0; i < values.GetLength(0); i++)
                {
                    values[i] = 0;
                }
                Cleared = cleared;
            }

            /// <summary>
            /// Reads in the same order that Save writes.
            /// </summary>
            public static void Load()
            {
                Logger.Log("GameData");
                try
                {
                    using (FileStream fs = new FileStream("Data\\Game.sav", FileMode.Open))
                    {
                        using (BinaryReader br = new BinaryReader(fs))
                        {
                            for (int i = 0; i < values.GetLength(0); i++)
                            {
                                values[i] = br.ReadInt32();
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure, such as a missing file or one shorter than 44 bytes, lands
                    // here. Cleared is zeroed before Reset, so all eleven slots end at 0 even if
                    // some values were read before the failure.
                    Cleared = 0;
                    Reset();
                    Logger.Log("セーブデータが無い為デフォルト設定で起動します");
                }
                Logger.Log("");
            }

            /// <summary>
            /// Current location number, used for background file names and the pause map. It is 0
            /// only before the first Move of a new game.
            /// </summary>
            public static int Scene { get { return values[0]; } set { values[0] = value; } }
            public static int Amado { get { return values[1]; } set { values[1] = value; } }
            public static int Windowghost { get { return values[2]; } set { values[2] = value; } }
            /// <summary>
            /// Story progress, from 0 to 24. Move and the events compare it to decide what each
            /// scene offers.
            /// </summary>
            public static int Phase { get { return values[3]; } set { values[3] = value; } }
            public static int Tansu_Masaki { get { return values[4]; } set { values[4] = value; } }
            /// <summary>
            /// Counts scene changes while Phase is 1; Move starts Meet_Maki when it reaches 10.
            /// </summary>
            public static int Step { get { return values[5]; } set { values[5] = value; } }
            public static int Hole { get { return values[6]; } set { values[6] = value; } }
            public static int Salt { get { return values[7]; } set { values[7] = value; } }
            public static int Uwaan { get { return values[8]; } set { values[8] = value; } }
            /// <summary>
            /// Highest ending unlock reached (0, 1 or 2); Title uses it to decide which
            /// difficulties to offer.
            /// </summary>
            public static int Cleared { get { return values[9]; } set { values[9] = value; } }
            /// <summary>
            /// Difficulty: 0 is the easy mode, 1 hard, 2 the hardest. Each battle and ending
            /// branches on it.
            /// </summary>
            public static int Hard { get { return values[10]; } set { values[10] = value; } }


        }

    }
}
