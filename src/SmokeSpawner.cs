/*
 * Spawns coloured burnout-smoke particle effects on the player's vehicle on every game tick. An F5
 * menu picks the type, size, colour and trail length, and an XML file keeps those settings between
 * sessions. Menu callbacks and LoadSaveFile write shared fields such as Smoketyp, size, color, R,
 * G, B and Activate, and SmokeCreator reads them each tick to place effects at fixed offsets from
 * the vehicle. Nine WinForms timers, at 200 ms steps from 200 to 1800 ms, each keep one recent
 * vehicle position, and SmokeCreator draws extra smoke at the first few of those points to form a
 * trail. A one-second timer steps through the colours while rainbow mode is ticked.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using GTA;
using GTA.Native;
using NativeUI;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Linq;

public class SmokeSpawner : Script
{

    /// <summary>
    /// Root menu that holds every setting. OnKeyDown shows it, and the pool draws it each tick.
    /// </summary>
    private UIMenu mainMenu;
    private UIMenu newMenu;
    /// <summary>
    /// Menu items are kept as fields because OnListChange tells lists apart by reference, and other
    /// methods read their Checked and Index values directly.
    /// </summary>
    private UIMenuCheckboxItem ActivateBox;
    private UIMenuListItem SmoketypItem;
    private UIMenuListItem SmokeSize;
    private UIMenuListItem SmokeColor;
    private UIMenuListItem SmokeLengh;
    private UIMenuCheckboxItem SaveBox;
    private UIMenuCheckboxItem RainbowBox;
    /// <summary>
    /// Pool that owns both menus. OnTick2 calls ProcessMenus on it once per game tick.
    /// </summary>
    private MenuPool _menuPool;
    /// <summary>
    /// Cached player and vehicle. The location timers and OnKeyDown refresh player. SmokeCreator
    /// only re-reads veh from it, so player stays null until a timer or key press has run.
    /// </summary>
    private Ped player;
    private Vehicle veh;
    /// <summary>
    /// Smoke pattern 1 to 6 that SmokeCreator branches on. The default 1 matches the type list's
    /// first entry, so the menu and the field agree before any change.
    /// </summary>
    private int Smoketyp = 1;
    /// <summary>
    /// Trail value parsed from the selected length entry, 1 to 10 after a menu change. It is
    /// written to and read from the save file.
    /// </summary>
    private int Lengh = 0;
    /// <summary>
    /// Master switch read by SmokeCreator. It is set only by ActivateBox_CheckboxEvent, which
    /// requires a vehicle, or by a LoadSaveFile that passes validation.
    /// </summary>
    private bool Activate = false;
    /// <summary>
    /// Nine trail points, one triplet per location timer. Point k is refreshed every k × 200 ms, so
    /// point 3 holds a vehicle position between 0 and 600 ms old. All of them start at the world
    /// origin until their first refresh inside a vehicle.
    /// </summary>
    private float LocX = 0f;
    private float LocY = 0f;
    private float LocZ = 0f;
    private float LocX2 = 0f;
    private float LocY2 = 0f;
    private float LocZ2 = 0f;
    private float LocX3 = 0f;
    private float LocY3 = 0f;
    private float LocZ3 = 0f;
    private float LocX4 = 0f;
    private float LocY4 = 0f;
    private float LocZ4 = 0f;
    private float LocX5 = 0f;
    private float LocY5 = 0f;
    private float LocZ5 = 0f;
    private float LocX6 = 0f;
    private float LocY6 = 0f;
    private float LocZ6 = 0f;
    private float LocX7 = 0f;
    private float LocY7 = 0f;
    private float LocZ7 = 0f;
    private float LocX8 = 0f;
    private float LocY8 = 0f;
    private float LocZ8 = 0f;
    private float LocX9 = 0f;
    private float LocY9 = 0f;
    private float LocZ9 = 0f;
    /// <summary>
    /// Selected colour as the exact list text, colour code included. It is compared literally in
    /// three places to set R, G and B, and it is checked against the same eight strings on load.
    /// List text must change in all of those places together.
    /// </summary>
    private string color = "~r~Red";
    /// <summary>
    /// Colour channels passed to SET_PARTICLE_FX_NON_LOOPED_COLOUR, on a 0 to 250 scale in this
    /// code. The defaults match Red, the first colour entry.
    /// </summary>
    private float R = 250f;
    private float G = 0f;
    private float B = 0f;
    /// <summary>
    /// Particle scale passed to every spawn. The default 0.4 matches the first size entry.
    /// </summary>
    private float size = 0.4f;

   public SmokeSpawner()
    {




        // An event's handlers run in subscription order, so each tick draws smoke before the menus
        // are processed.
        Tick += OnTick;
        Tick += OnTick2;

        // Nine position timers with intervals 200, 400 … 1800 ms. Their staggered refresh rates
        // give the trail points different ages. They are held only in locals and are not stopped
        // anywhere here.
        System.Windows.Forms.Timer Location_Timer1 = new System.Windows.Forms.Timer();
        Location_Timer1.Interval = (200);
        Location_Timer1.Tick += new EventHandler(Location_Timer1_Tick);
        Location_Timer1.Start();

        System.Windows.Forms.Timer Location_Timer2 = new System.Windows.Forms.Timer();
        Location_Timer2.Interval = (400);
        Location_Timer2.Tick += new EventHandler(Location_Timer2_Tick);
        Location_Timer2.Start();

        System.Windows.Forms.Timer Location_Timer3 = new System.Windows.Forms.Timer();
        Location_Timer3.Interval = (600);
        Location_Timer3.Tick += new EventHandler(Location_Timer3_Tick);
        Location_Timer3.Start();

        System.Windows.Forms.Timer Location_Timer4 = new System.Windows.Forms.Timer();
        Location_Timer4.Interval = (800);
        Location_Timer4.Tick += new EventHandler(Location_Timer4_Tick);
        Location_Timer4.Start();

        System.Windows.Forms.Timer Location_Timer5 = new System.Windows.Forms.Timer();
        Location_Timer5.Interval = (1000);
        Location_Timer5.Tick += new EventHandler(Location_Timer5_Tick);
        Location_Timer5.Start();

        System.Windows.Forms.Timer Location_Timer6 = new System.Windows.Forms.Timer();
        Location_Timer6.Interval = (1200);
        Location_Timer6.Tick += new EventHandler(Location_Timer6_Tick);
        Location_Timer6.Start();

        System.Windows.Forms.Timer Location_Timer7 = new System.Windows.Forms.Timer();
        Location_Timer7.Interval = (1400);
        Location_Timer7.Tick += new EventHandler(Location_Timer7_Tick);
        Location_Timer7.Start();

        System.Windows.Forms.Timer Location_Timer8 = new System.Windows.Forms.Timer();
        Location_Timer8.Interval = (1600);
        Location_Timer8.Tick += new EventHandler(Location_Timer8_Tick);
        Location_Timer8.Start();

        System.Windows.Forms.Timer Location_Timer9 = new System.Windows.Forms.Timer();
        Location_Timer9.Interval = (1800);
        Location_Timer9.Tick += new EventHandler(Location_Timer9_Tick);
        Location_Timer9.Start();

        // Steps the rainbow colour once per second. It always runs, but does nothing unless
        // RainbowBox is ticked.
        System.Windows.Forms.Timer RainbowTimer = new System.Windows.Forms.Timer();
        RainbowTimer.Interval = (1000);
        RainbowTimer.Tick += new EventHandler(RainbowTimer_Tick);
        RainbowTimer.Start();




        // The key handler refreshes the cached player and opens the menu on F5.
        this.KeyDown += new KeyEventHandler(this.OnKeyDown);
        _menuPool = new MenuPool();
        mainMenu = new UIMenu("Smoke Spawner 2", "~b~Settings");
        _menuPool.Add(mainMenu);

        // The banner file is checked under the current directory but passed as a relative path.
        // Without the file, the menu keeps its default banner.
        if (File.Exists(Environment.CurrentDirectory + "\\scripts\\SmokeSpawner\\banner.png"))
        {
            mainMenu.SetBannerType("scripts\\SmokeSpawner\\banner.png");

        }


        mainMenu.AddItem(ActivateBox = new UIMenuCheckboxItem("Activate Smoke?", false, "Activate Smoke Spawner?"));
        ActivateBox.Enabled = true;
        // Entries are numeric text. OnListChange converts the selected entry with Convert.ToInt32,
        // so index i gives smoke type i + 1.
        List<dynamic> SmoketypItemlist = new List<dynamic>()
        {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"
        };
        // Sizes are parsed with a '.' separator. LoadSaveFile accepts only sizes strictly between
        // 0.3 and 3.1 and indices 0 to 13, which matches these fourteen entries.
        List<dynamic> SmokeSizelist = new List<dynamic>()
        {
             "0.4",
             "0.6",
             "0.8",
             "1.0",
             "1.2",
             "1.4",
             "1.6",
             "1.8",
             "2",
             "2.2",
             "2.4",
             "2.6",
             "2.8",
             "3"

        };
        // Eight colours. The rainbow timer cycles only indices 0 to 5, so it never reaches Black
        // or White.
        List<dynamic> SmokeColorlist = new List<dynamic>()
        {
            "~r~Red",
            "~y~Yellow",
            "~g~Green",
            "~b~Cyan",
            "~b~Blue",
            "~p~Magenta",
            "Black",
            "~w~White"

        };
        // Ten length entries. SmokeCreator draws as many trail points as the selected index: entry
        // "1" (index 0) draws none, and entry "10" (index 9) draws all nine.
        List<dynamic> SmokeLenghlist = new List<dynamic>()
        {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10"

        };
        // The type, size and colour lists start at index 0, which matches the Smoketyp, size and
        // color defaults above.
        mainMenu.AddItem(SmoketypItem = new UIMenuListItem("Smoke Typ", SmoketypItemlist, 0, "Set Smoke Typ"));
        mainMenu.AddItem(SmokeSize = new UIMenuListItem("Smoke Size", SmokeSizelist, 0, "Set Smoke Size"));
        mainMenu.AddItem(SmokeColor = new UIMenuListItem("Smoke Color", SmokeColorlist, 0, "Set Smoke Color"));
        mainMenu.AddItem(SmokeLengh = new UIMenuListItem("Smoke Lengh", SmokeLenghlist, 0, "Set Smoke Lengh"));
        mainMenu.AddItem(RainbowBox = new UIMenuCheckboxItem("Activate Rainbow?", false, "Activate Rainbow!"));
        RainbowBox.Enabled = true;
        mainMenu.AddItem(SaveBox = new UIMenuCheckboxItem("Save Settings?", false, "Save settings for next session!"));
        SaveBox.Enabled = true;
        // The trail-length list starts disabled. Choosing smoke type 3, or loading it from the
        // file, enables it.
        SmokeLengh.Enabled = false;
        // This runs before the handlers below are attached, so none of them fires while saved
        // values are written into the menu items.
        LoadSaveFile();

        ActivateBox.CheckboxEvent += ActivateBox_CheckboxEvent;
        SaveBox.CheckboxEvent += SaveBox_CheckboxEvent;
        RainbowBox.CheckboxEvent += RainbowBox_CheckboxEvent;

        mainMenu.RefreshIndex();
        // List changes go to OnListChange, which updates the fields that SmokeCreator and the save
        // code read. Highlight moves go to OnItemChange.
        mainMenu.OnListChange += OnListChange;
        mainMenu.OnIndexChange += OnItemChange;
        newMenu = new UIMenu("Smoke Spawner 2", "~r~Smoke Kind");
        _menuPool.Add(newMenu);

     
    }

    /// <summary>
    /// Stores the vehicle position as trail point 1 every 200 ms. On foot nothing changes, so the
    /// point keeps the last in-vehicle position. Any exception is swallowed, and the point is
    /// simply not updated that time.
    /// </summary>
    private void Location_Timer1_Tick(object sender, System.EventArgs e)
    {

        try
        {


            player = Game.Player.Character;




            if (player.IsInVehicle())
            {
                veh = player.CurrentVehicle;

                LocX = veh.Position.X;
                LocY = veh.Position.Y;
                // The 0.2 lift is the only height adjustment. SmokeCreator draws at these
                // coordinates with no further offset.
                LocZ = veh.Position.Z + 0.2f;



            }

        }
        catch { }
    }
    /// <summary>
    /// Trail point 2, refreshed every 400 ms, with the same steps as Location_Timer1_Tick.
    /// </summary>
    private void Location_Timer2_Tick(object sender, System.EventArgs e)
    {
        try
        {

            player = Game.Player.Character;

            if (player.IsInVehicle())
            {
                veh = player.CurrentVehicle;
                LocX2 = veh.Position.X;
                LocY2 = veh.Position.Y;
                LocZ2 = veh.Position.Z + 0.2f;
            }
        }
        catch { }
    }
    /// <summary>
    /// Trail point 3, refreshed every 600 ms, with the same steps as Location_Timer1_Tick.
    /// </summary>
    private void Location_Timer3_Tick(object sender, System.EventArgs e)
    {
        try
        {
            player = Game.Player.Character;


            if (player.IsInVehicle())
            {
                veh = player.CurrentVehicle;

                LocX3 = veh.Position.X;
                LocY3 = veh.Position.Y;
                LocZ3 = veh.Position.Z + 0.2f;

            }

        }
        catch { }
    }
    /// <summary>
    /// Trail point 4, refreshed every 800 ms.
    /// </summary>
    private void Location_Timer4_Tick(object sender, System.EventArgs e)
    {
        try
        {

            player = Game.Player.Character;

            if (player.IsInVehicle())
            {
                veh = player.CurrentVehicle;
                LocX4 = veh.Position.X;
                LocY4 = veh.Position.Y;
                LocZ4 = veh.Position.Z + 0.2f;
            }
        }
        catch { }
    }
    /// <summary>
    /// Trail point 5, refreshed every 1000 ms.
    /// </summary>
    private void Location_Timer5_Tick(object sender, System.EventArgs e)
    {
        try
        {
            player = Game.Player.Character;


            if (player.IsInVehicle())
            {
                veh = player.CurrentVehicle;

                LocX5 = veh.Position.X;
                LocY5 = veh.Position.Y;
                LocZ5 = veh.Position.Z + 0.2f;

            }

        }
        catch { }

    }
    /// <summary>
    /// Trail point 6, refreshed every 1200 ms.
    /// </summary>
    private void Location_Timer6_Tick(object sender, System.EventArgs e)
    {
        try
        {

            player = Game.Player.Character;

            if (player.IsInVehicle())
            {
                veh = player.CurrentVehicle;
                LocX6 = veh.Position.X;
                LocY6 = veh.Position.Y;
                LocZ6 = veh.Position.Z + 0.2f;
            }
        }
        catch { }
    }
    /// <summary>
    /// Trail point 7, refreshed every 1400 ms.
    /// </summary>
    private void Location_Timer7_Tick(object sender, System.EventArgs e)
    {
        try
        {
            player = Game.Player.Character;


            if (player.IsInVehicle())
            {
                veh = player.CurrentVehicle;

                LocX7 = veh.Position.X;
                LocY7 = veh.Position.Y;
                LocZ7 = veh.Position.Z + 0.2f;

            }

        }
        catch { }
    }
    /// <summary>
    /// Trail point 8, refreshed every 1600 ms.
    /// </summary>
    private void Location_Timer8_Tick(object sender, System.EventArgs e)
    {
        try
        {

            player = Game.Player.Character;

            if (player.IsInVehicle())
            {
                veh = player.CurrentVehicle;
                LocX8 = veh.Position.X;
                LocY8 = veh.Position.Y;
                LocZ8 = veh.Position.Z + 0.2f;
            }
        }
        catch { }
    }
    /// <summary>
    /// Trail point 9, refreshed every 1800 ms. Only the longest trail setting draws it.
    /// </summary>
    private void Location_Timer9_Tick(object sender, System.EventArgs e)
    {
        try
        {
            player = Game.Player.Character;


            if (player.IsInVehicle())
            {
                veh = player.CurrentVehicle;

                LocX9 = veh.Position.X;
                LocY9 = veh.Position.Y;
                LocZ9 = veh.Position.Z + 0.2f;

            }

        }
        catch { }
    }
    

    /// <summary>
    /// While rainbow is on, moves the colour list on by one entry per second and updates color, R,
    /// G and B to match. Because it changes SmokeColor.Index itself, the menu shows the current
    /// colour and a save writes it.
    /// </summary>
    private void RainbowTimer_Tick(object sender, System.EventArgs e)
    {

        if (RainbowBox.Checked == true)
        {
            // Indices 0 to 4 step up by one. At 5 (Magenta), or at 6 or 7 if Black or White was
            // picked by hand, it wraps to 0 (Red). So the rainbow repeats six colours every six
            // seconds.
            if (SmokeColor.Index >= 5)
            {
                SmokeColor.Index = 0;
                color = Convert.ToString(SmokeColor.IndexToItem(SmokeColor.Index));
            }
            else
            {
                SmokeColor.Index = SmokeColor.Index + 1;
                color = Convert.ToString(SmokeColor.IndexToItem(SmokeColor.Index));
            }
      
            // Same text-to-RGB table as SmokeColorChanger and LoadSaveFile. The eight strings are
            // distinct, so for any list entry exactly one branch matches.
            if (color == "~r~Red")
            {
                R = 250f;
                G = 0f;
                B = 0f;
            }
            if (color == "~y~Yellow")
            {
                R = 250f;
                G = 250f;
                B = 0f;
            }
            if (color == "~g~Green")
            {
                R = 0f;
                G = 250f;
                B = 0f;
            }
            if (color == "~b~Cyan")
            {
                R = 0f;
                G = 200f;
                B = 200f;
            }
            if (color == "~b~Blue")
            {
                R = 0f;
                G = 0f;
                B = 250f;
            }
            if (color == "~p~Magenta")
            {
                R = 250f;
                G = 0f;
                B = 250f;
            }
            if (color == "Black")
            {
                R = 0f;
                G = 0f;
                B = 0f;
            }
            if (color == "~w~White")
            {
                R = 250f;
                G = 250f;
                B = 250f;
            }
           
        }

       

    }

    /// <summary>
    /// Reads the settings file and applies it only if every checked value is in range and the
    /// colour text is one of the eight list entries. A failed check shows a notification and
    /// changes nothing but the rainbow box. A missing node or unparsable value throws during
    /// parsing, before any field is set, and the catch hides it without a message.
    /// </summary>
    private void LoadSaveFile()
    {
 
        if (System.IO.File.Exists(Environment.CurrentDirectory + "\\scripts\\SmokeSpawner\\SaveSettings.xml"))
        {
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // With a null resolver, the loader fetches nothing referenced from outside the
                // file.
                doc.XmlResolver = null;

                doc.Load(Environment.CurrentDirectory + "\\scripts\\SmokeSpawner\\SaveSettings.xml");


                // The rainbow box is set from the file before the range check, so a file that then
                // fails validation still changes it. The activate box and Activate are only set on
                // success.
                bool Loadsmokeactivate = Convert.ToBoolean(doc.SelectSingleNode(@"/appSettings/configuration/SmokeActivate").InnerText);


                // Convert.ToInt16 throws on non-numeric text or values outside the short range,
                // which ends the load through the catch below.
                int Loadsmoketyp = Convert.ToInt16(doc.SelectSingleNode(@"/appSettings/configuration/SmokeTyp").InnerText);
                int Loadsmoketypindex = Convert.ToInt16(doc.SelectSingleNode(@"/appSettings/configuration/SmokeTypIndex").InnerText);
                // A '.' decimal separator makes "1.4" parse the same under any system culture.
                // This matches the invariant-culture text that both save paths write.
                NumberFormatInfo c = new NumberFormatInfo();
                c.NumberDecimalSeparator = ".";
                float Loadsmokesize = Convert.ToSingle(doc.SelectSingleNode(@"/appSettings/configuration/SmokeSize").InnerText, c);
                int Loadsmokesizeindex = Convert.ToInt16(doc.SelectSingleNode(@"/appSettings/configuration/SmokeSizeIndex").InnerText);
                string Loadsmokecolor = doc.SelectSingleNode(@"/appSettings/configuration/SmokeColor").InnerText;
                int Loadsmokecolorindex = Convert.ToInt16(doc.SelectSingleNode(@"/appSettings/configuration/SmokeColorIndex").InnerText);
                int Loadsmokelength = Convert.ToInt16(doc.SelectSingleNode(@"/appSettings/configuration/SmokeLengh").InnerText);
                int Loadsmokelengthindex = Convert.ToInt16(doc.SelectSingleNode(@"/appSettings/configuration/SmokeLenghIndex").InnerText);
                RainbowBox.Checked = Convert.ToBoolean(doc.SelectSingleNode(@"/appSettings/configuration/SmokeRainbow").InnerText);
                
                // Accepted ranges are type 1 to 6, type index 0 to 5, size above 0.3 and below
                // 3.1, size index 0 to 13, and colour index 0 to 7. For example, SmokeTyp 7 or
                // SmokeSize 3.2 fails, and only the rainbow box keeps the file's value.
                if ((Loadsmoketyp < 7 && Loadsmoketyp > 0) && (Loadsmoketypindex < 6 && Loadsmoketypindex > -1) && (Loadsmokesize < 3.1f && Loadsmokesize > 0.3f) && (Loadsmokesizeindex < 14 && Loadsmokesizeindex > -1) && (Loadsmokecolorindex < 8 && Loadsmokecolorindex > -1))
                {
                    // The non-short-circuit | evaluates all eight comparisons, but the result
                    // equals the || form.
                    if ((Loadsmokecolor == "~r~Red" | Loadsmokecolor == "~y~Yellow" | Loadsmokecolor == "~g~Green" | Loadsmokecolor == "~b~Cyan" | Loadsmokecolor == "~b~Blue" | Loadsmokecolor == "~p~Magenta" | Loadsmokecolor == "Black" | Loadsmokecolor == "~w~White"))
                    {
                        Smoketyp = Loadsmoketyp;
                        ActivateBox.Checked = Loadsmokeactivate;
                        Activate = Loadsmokeactivate;
                        SmoketypItem.Index = Loadsmoketypindex;
                        size = Loadsmokesize;
                        SmokeSize.Index = Loadsmokesizeindex;
                        color = Loadsmokecolor;
                        SmokeColor.Index = Loadsmokecolorindex;
                        SmokeLengh.Index = Loadsmokelengthindex;
                        // Keeps the length list usable only for type 3, the same rule OnListChange
                        // applies.
                        SmokeLengh.Enabled = (Smoketyp == 3);
                        Lengh = Loadsmokelength;

                        // The file stores only the colour text, so R, G and B are derived here
                        // from the same table used elsewhere.
                        if (color == "~r~Red")
                        {
                            R = 250f;
                            G = 0f;
                            B = 0f;
                        }
                        if (color == "~y~Yellow")
                        {
                            R = 250f;
                            G = 250f;
                            B = 0f;
                        }
                        if (color == "~g~Green")
                        {
                            R = 0f;
                            G = 250f;
                            B = 0f;
                        }
                        if (color == "~b~Cyan")
                        {
                            R = 0f;
                            G = 200f;
                            B = 200f;
                        }
                        if (color == "~b~Blue")
                        {
                            R = 0f;
                            G = 0f;
                            B = 250f;
                        }
                        if (color == "~p~Magenta")
                        {
                            R = 250f;
                            G = 0f;
                            B = 250f;
                        }
                        if (color == "Black")
                        {
                            R = 0f;
                            G = 0f;
                            B = 0f;
                        }
                        if (color == "~w~White")
                        {
                            R = 250f;
                            G = 250f;
                            B = 250f;
                        }

                    }
                    else { GTA.UI.Notify("~r~The file could not be loaded"); }


                }
                else { GTA.UI.Notify("~r~The file could not be loaded"); }


                

                
            }
            catch { }
        }
        else
        {
            // With no file, falls back to type 1 and size 0.4, the same values the fields start
            // with.
            Smoketyp = 1;
            size = 0.4f;

        }
    }

   

    /// <summary>
    /// Smoke can only be switched on while in a vehicle. Otherwise the box is unticked again and
    /// Activate is switched off with it. This reads the player field without refreshing it, so it
    /// relies on a timer or OnKeyDown having set it already.
    /// </summary>
    void ActivateBox_CheckboxEvent(UIMenuCheckboxItem sender, bool Checked)
    {

        if (player.IsInVehicle())
        {
            GTA.UI.Notify("~b~Smoke On :  " + Checked);
            // Activate follows the box, so unticking it inside a vehicle stops SmokeCreator's
            // effects from the next tick.
            Activate = Checked;
        }
        else
        {
            GTA.UI.Notify("Currently not in a vehicle!");
            ActivateBox.Checked = false;
            Activate = false;
        }
    }

    /// <summary>
    /// Rainbow cycling comes from RainbowTimer_Tick polling RainbowBox.Checked each second, so this
    /// handler does nothing.
    /// </summary>
    void RainbowBox_CheckboxEvent(UIMenuCheckboxItem sender, bool Checked)
    {
 
    }


    /// <summary>
    /// Runs on every toggle of the save box, whatever its new state. If the file exists, each node
    /// is overwritten in place and the file is saved. If that throws, for instance because
    /// SelectSingleNode returns null for a missing node, SaveSettings rewrites the whole file. With
    /// no file, SaveSettings creates it.
    /// </summary>
    void SaveBox_CheckboxEvent(UIMenuCheckboxItem sender, bool Checked)
    {
        
            if (System.IO.File.Exists(Environment.CurrentDirectory + "\\scripts\\SmokeSpawner\\SaveSettings.xml"))
            {
                try
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(Environment.CurrentDirectory + "\\scripts\\SmokeSpawner\\SaveSettings.xml");
                    XmlNode root = doc.DocumentElement;
                    // An XPath starting with '/' searches from the document root, so calling it on
                    // root finds the same nodes as calling it on doc.
                    root.SelectSingleNode(@"/appSettings/configuration/SmokeActivate").InnerText = ActivateBox.Checked.ToString();
                    root.SelectSingleNode(@"/appSettings/configuration/SmokeTyp").InnerText = Smoketyp.ToString();
                    root.SelectSingleNode(@"/appSettings/configuration/SmokeTypIndex").InnerText = SmoketypItem.Index.ToString();
                    // Invariant culture writes a '.' decimal point, which LoadSaveFile's parser
                    // reads back.
                    root.SelectSingleNode(@"/appSettings/configuration/SmokeSize").InnerText = Convert.ToString(size, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    root.SelectSingleNode(@"/appSettings/configuration/SmokeSizeIndex").InnerText = SmokeSize.Index.ToString();
                    // color starts as the list's first entry, like R, G and B, so saving before a
                    // colour is chosen writes the colour that is drawn.
                    root.SelectSingleNode(@"/appSettings/configuration/SmokeColor").InnerText = color;
                    root.SelectSingleNode(@"/appSettings/configuration/SmokeColorIndex").InnerText = SmokeColor.Index.ToString();
                    root.SelectSingleNode(@"/appSettings/configuration/SmokeLengh").InnerText = Convert.ToString(Lengh);
                    root.SelectSingleNode(@"/appSettings/configuration/SmokeLenghIndex").InnerText = SmokeLengh.Index.ToString();
                    root.SelectSingleNode(@"/appSettings/configuration/SmokeRainbow").InnerText = RainbowBox.Checked.ToString();
                    doc.Save(Environment.CurrentDirectory + "\\scripts\\SmokeSpawner\\SaveSettings.xml");
                    // Unticking after the save lets the box be ticked again for the next save.
                    SaveBox.Checked = false;
                    GTA.UI.Notify("~r~Your settings have been saved!");
                }



                catch
                {
                    // Falls back to a full rewrite, which produces a file with every element
                    // LoadSaveFile expects.
                    SaveSettings();
                    GTA.UI.Notify("~r~Your settings have been saved!");

                }

            }
            else
            {
                // First save: SaveSettings creates the file from scratch.
                SaveSettings();
                GTA.UI.Notify("~r~Your settings have been saved!");

            }
        }
            

    
    /// <summary>
    /// Writes a fresh settings file with root appSettings, child configuration, and one element per
    /// setting, using the exact names LoadSaveFile reads. Opening the writer creates or overwrites
    /// the file. At the end it unticks the save box.
    /// </summary>
    private void SaveSettings()
    {
        XmlTextWriter writer = new XmlTextWriter(Environment.CurrentDirectory + "\\scripts\\SmokeSpawner\\SaveSettings.xml", System.Text.Encoding.UTF8);
        // Passing true writes standalone="yes" in the XML declaration.
        writer.WriteStartDocument(true);
        writer.Formatting = Formatting.Indented;
        writer.Indentation = 2;
        writer.WriteStartElement("appSettings");
        writer.WriteStartElement("configuration");

        writer.WriteStartElement("SmokeActivate");
        writer.WriteString(ActivateBox.Checked.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement("SmokeTyp");
        writer.WriteString(Smoketyp.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement("SmokeTypIndex");
        writer.WriteString(SmoketypItem.Index.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement("SmokeSize");
        writer.WriteString(size.ToString(System.Globalization.CultureInfo.InvariantCulture));
        writer.WriteEndElement();
        writer.WriteStartElement("SmokeSizeIndex");
        writer.WriteString(SmokeSize.Index.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement("SmokeColor");
        writer.WriteString(color);
        writer.WriteEndElement();
        writer.WriteStartElement("SmokeColorIndex");
        writer.WriteString(SmokeColor.Index.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement("SmokeLengh");
        writer.WriteString(Lengh.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement("SmokeLenghIndex");
        writer.WriteString(SmokeLengh.Index.ToString());
        writer.WriteEndElement();
        writer.WriteStartElement("SmokeRainbow");
        writer.WriteString(RainbowBox.Checked.ToString());
        writer.WriteEndElement();
        // Closes configuration. WriteEndDocument then closes the still-open appSettings element.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Close flushes and releases the file, so a later load or in-place save in the same
        // session can open it.
        writer.Close();

        SaveBox.Checked = false;
    }

    /// <summary>
    /// Clears the left badge on the item just highlighted. The index comes from the menu's
    /// OnIndexChange.
    /// </summary>
    public void OnItemChange(UIMenu sender, int index)
    {
        sender.MenuItems[index].SetLeftBadge(UIMenuItem.BadgeStyle.None);
    }


    /// <summary>
    /// Routes a list change by comparing the list reference against each stored item, then updates
    /// the field that SmokeCreator or the save code reads.
    /// </summary>
    public void OnListChange(UIMenu sender, UIMenuListItem list, int index)
    {

        if (list == SmoketypItem)
        {
            // Entries are "1" to "6", so index 2 gives type 3.
            Smoketyp = Convert.ToInt32(list.IndexToItem(index));

            if (Smoketyp == 3)
            {
                SmokeLengh.Enabled = true;

            }
            else
            {
                // Leaving type 3 resets the length list to index 0, which SmokeCreator reads as no
                // trail points.
                SmokeLengh.Enabled = false;
                SmokeLengh.Index = 0;
            }

        }
        if (list == SmokeSize)
        {

            NumberFormatInfo c = new NumberFormatInfo();
            c.NumberDecimalSeparator = ".";
            // For example, index 3 holds "1.0", so size becomes 1.0.
            size = Convert.ToSingle(list.IndexToItem(index), c);

        }
        if (list == SmokeColor)
        {
            SmokeColorChanger(list, index);
        }

        if (list == SmokeLengh)
        {

            // The entry at index 3 is "4", so Lengh becomes 4. The Int16 result widens into the
            // int field.
            Lengh = Convert.ToInt16(list.IndexToItem(index));
 
        }
    
    }

    /// <summary>
    /// Stores the chosen colour text and sets R, G and B from the eight-entry table shared with
    /// RainbowTimer_Tick and LoadSaveFile. For example, index 3, "~b~Cyan", gives 0, 200, 200.
    /// </summary>
    private void SmokeColorChanger(UIMenuListItem list, int index)
    {

        color = Convert.ToString(list.IndexToItem(index));

        if (color == "~r~Red")
        {
            R = 250f;
            G = 0f;
            B = 0f;
        }
        if (color == "~y~Yellow")
        {
            R = 250f;
            G = 250f;
            B = 0f;
        }
        if (color == "~g~Green")
        {
            R = 0f;
            G = 250f;
            B = 0f;
        }
        if (color == "~b~Cyan")
        {
            R = 0f;
            G = 200f;
            B = 200f;
        }
        if (color == "~b~Blue")
        {
            R = 0f;
            G = 0f;
            B = 250f;
        }
        if (color == "~p~Magenta")
        {
            R = 250f;
            G = 0f;
            B = 250f;
        }
        if (color == "Black")
        {
            R = 0f;
            G = 0f;
            B = 0f;
        }
        if (color == "~w~White")
        {
            R = 250f;
            G = 250f;
            B = 250f;
        }
    }


    /// <summary>
    /// Draws the menus and handles their input once per game tick. Without this call they neither
    /// show nor react.
    /// </summary>
    public void OnTick2(object o, EventArgs e)
    {

        _menuPool.ProcessMenus();

    }


    /// <summary>
    /// Starts one round of smoke per game tick. The effects are non-looped, so they are started
    /// anew on every tick rather than kept alive.
    /// </summary>
    public void OnTick(System.Object sender, EventArgs e)
    {

        SmokeCreator();
    }




    /// <summary>
    /// Builds one frame of smoke. First come the effects attached to the vehicle at fixed offsets
    /// for the chosen type, then one effect at each of the first SmokeLengh.Index trail points.
    /// Each spawn follows one pattern: if the scr_carsteal4 asset is loaded, select it and start
    /// the effect; otherwise request it and skip that spawn. So right after activation nothing
    /// appears until the asset has loaded.
    /// </summary>
    private void SmokeCreator()
    {

        // The whole body is wrapped. Any exception, such as a null player before the first timer
        // or key event, ends this frame's drawing silently, and the next tick tries again.
        try
        {

            // Re-reads the vehicle every tick from the cached player rather than from Game.Player.
            veh = player.CurrentVehicle;

            if (Activate == true)
            {
                // Arguments after the vehicle are three offsets, three zero rotations and size as
                // scale. Type 1 uses y -2.4, type 2 uses y -5.0, and type 3 uses y 1.0 with z
                // -0.3, each with x -0.15.
                if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                {
                    Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    if (Smoketyp == 1)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, -0.15f, -2.4f, 0.2f, 0, 0, 0, size, 0, 1, 0 });

                    }
                    if (Smoketyp == 2)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, -0.15f, -5f, 0.3f, 0, 0, 0, size, 0, 1, 0 });

                    }
                    if (Smoketyp == 3)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, -0.15f, 1.0f, -0.3f, 0, 0, 0, size, 0, 1, 0 });
                    }
                    if (Smoketyp == 4)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, -3.0f, -0.5f, 0.3f, 0, 0, 0, size, 0, 1, 0 });
                    }
                    if (Smoketyp == 5)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, -3.94f, -0.8f, -0.55f, 0, 0, 0, size, 0, 1, 0 });

                    }
                    if (Smoketyp == 6)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, -.93f, 0.38f, 0.58f, 0, 0, 0, size, 0, 1, 0 });
                    }
                    // In these vehicle blocks, the colour call comes after the start call. In the
                    // trail blocks below, it is made both before and after.
                    Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                }
                else
                {
                    Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });
                }

                // The second pass adds the mirrored effect for types 4, 5 and 6, with x negated:
                // 3.0 against -3.0 for type 4, 3.94 for type 5, 0.93 for type 6. So each of these
                // types produces a left and right pair.
                if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                {
                    Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    if (Smoketyp == 4)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, 3.0f, -0.5f, 0.3f, 0, 0, 0, size, 0, 1, 0 });
                    }
                    if (Smoketyp == 5)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, 3.94f, -0.8f, -0.55f, 0, 0, 0, size, 0, 1, 0 });

                    }
                    Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                    if (Smoketyp == 6)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, 0.93f, 0.38f, 0.58f, 0, 0, 0, size, 0, 1, 0 });
                    }
                }
                else
                {
                    Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });
                }

                // The blocks from here to the trail section serve type 5 only. They add three more
                // mirrored pairs at x ±2.815, ±1.687 and ±0.562, with z dropping from -0.6 to
                // -0.7. Together with ±3.94 above, type 5 starts eight effects per tick.
                if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                {
                    Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    if (Smoketyp == 5)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, -2.815f, -0.8f, -0.6f, 0, 0, 0, size, 0, 1, 0 });

                    }

                    Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                }
                else
                {
                    Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });
                }
                if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                {
                    Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    if (Smoketyp == 5)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, 2.815f, -0.8f, -0.6f, 0, 0, 0, size, 0, 1, 0 });

                    }

                    Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                }
                else
                {
                    Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });
                }
                if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                {
                    Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    if (Smoketyp == 5)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, 1.687f, -0.8f, -0.65f, 0, 0, 0, size, 0, 1, 0 });

                    }

                    Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                }
                else
                {
                    Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });
                }
                if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                {
                    Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    if (Smoketyp == 5)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, -1.687f, -0.8f, -0.65f, 0, 0, 0, size, 0, 1, 0 });

                    }

                    Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                }
                else
                {
                    Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });
                }
                if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                {
                    Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    if (Smoketyp == 5)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, -.562f, -0.8f, -0.7f, 0, 0, 0, size, 0, 1, 0 });

                    }

                    Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                }
                else
                {
                    Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });
                }
                if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                {
                    Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    if (Smoketyp == 5)
                    {
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_ON_ENTITY, new InputArgument[] { "scr_carsteal4_wheel_burnout", veh, .562f, -0.8f, -0.7f, 0, 0, 0, size, 0, 1, 0 });

                    }

                    Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                }
                else
                {
                    Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });
                }

                // Trail section. Each block compares the length index, as text, against a list of
                // digits, and block k accepts indices k to 9, so index n draws points 1 to n. For
                // example, index 3 (menu entry "4") passes the first three tests and draws at
                // points 1, 2 and 3.
                if (SmokeLengh.Index.ToString() == "1" | SmokeLengh.Index.ToString() == "2" | SmokeLengh.Index.ToString() == "3" | SmokeLengh.Index.ToString() == "4" | SmokeLengh.Index.ToString() == "5" | SmokeLengh.Index.ToString() == "6" | SmokeLengh.Index.ToString() == "7" | SmokeLengh.Index.ToString() == "8" | SmokeLengh.Index.ToString() == "9")
                {

                    if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                    {
                        Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                        // Drawn at fixed world coordinates rather than on the vehicle, so the
                        // smoke appears where the car was when the timer last stored the point.
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, new InputArgument[] { "scr_carsteal4_wheel_burnout", LocX, LocY, LocZ, 0, 0, 0, size, 0, 1, 0 });
                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });

                    }
                    else
                    {
                        Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    }
                }

                if (SmokeLengh.Index.ToString() == "2" | SmokeLengh.Index.ToString() == "3" | SmokeLengh.Index.ToString() == "4" | SmokeLengh.Index.ToString() == "5" | SmokeLengh.Index.ToString() == "6" | SmokeLengh.Index.ToString() == "7" | SmokeLengh.Index.ToString() == "8" | SmokeLengh.Index.ToString() == "9")
                {

                    if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                    {
                        Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, new InputArgument[] { "scr_carsteal4_wheel_burnout", LocX2, LocY2, LocZ2, 0, 0, 0, size, 0, 1, 0 });
                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });

                    }
                    else
                    {
                        Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    }
                }

                if (SmokeLengh.Index.ToString() == "3" | SmokeLengh.Index.ToString() == "4" | SmokeLengh.Index.ToString() == "5" | SmokeLengh.Index.ToString() == "6" | SmokeLengh.Index.ToString() == "7" | SmokeLengh.Index.ToString() == "8" | SmokeLengh.Index.ToString() == "9")
                {

                    if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                    {
                        Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });
                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, new InputArgument[] { "scr_carsteal4_wheel_burnout", LocX3, LocY3, LocZ3, 0, 0, 0, size, 0, 1, 0 });
                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });

                    }
                    else
                    {
                        Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    }
                }

                if (SmokeLengh.Index.ToString() == "4" | SmokeLengh.Index.ToString() == "5" | SmokeLengh.Index.ToString() == "6" | SmokeLengh.Index.ToString() == "7" | SmokeLengh.Index.ToString() == "8" | SmokeLengh.Index.ToString() == "9")
                {

                    if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                    {
                        Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, new InputArgument[] { "scr_carsteal4_wheel_burnout", LocX4, LocY4, LocZ4, 0, 0, 0, size, 0, 1, 0 });
                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                    }
                    else
                    {
                        Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    }
                }
                if (SmokeLengh.Index.ToString() == "5" | SmokeLengh.Index.ToString() == "6" | SmokeLengh.Index.ToString() == "7" | SmokeLengh.Index.ToString() == "8" | SmokeLengh.Index.ToString() == "9")
                {

                    if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                    {
                        Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, new InputArgument[] { "scr_carsteal4_wheel_burnout", LocX5, LocY5, LocZ5, 0, 0, 0, size, 0, 1, 0 });
                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                    }
                    else
                    {
                        Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    }
                }

                if (SmokeLengh.Index.ToString() == "6" | SmokeLengh.Index.ToString() == "7" | SmokeLengh.Index.ToString() == "8" | SmokeLengh.Index.ToString() == "9")
                {

                    if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                    {
                        Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, new InputArgument[] { "scr_carsteal4_wheel_burnout", LocX6, LocY6, LocZ6, 0, 0, 0, size, 0, 1, 0 });
                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                    }
                    else
                    {
                        Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    }
                }
                if (SmokeLengh.Index.ToString() == "7" | SmokeLengh.Index.ToString() == "8" | SmokeLengh.Index.ToString() == "9")
                {

                    if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                    {
                        Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, new InputArgument[] { "scr_carsteal4_wheel_burnout", LocX7, LocY7, LocZ7, 0, 0, 0, size, 0, 1, 0 });
                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                    }
                    else
                    {
                        Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    }
                }
                if (SmokeLengh.Index.ToString() == "8" | SmokeLengh.Index.ToString() == "9")
                {

                    if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                    {
                        Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, new InputArgument[] { "scr_carsteal4_wheel_burnout", LocX8, LocY8, LocZ8, 0, 0, 0, size, 0, 1, 0 });
                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                    }
                    else
                    {
                        Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    }
                }
                // Only index 9, the entry "10", reaches point 9, which is refreshed every 1800 ms.
                if (SmokeLengh.Index.ToString() == "9")
                {

                    if (Function.Call<bool>(Hash.HAS_NAMED_PTFX_ASSET_LOADED, new InputArgument[] { "scr_carsteal4" }))
                    {
                        Function.Call(Hash.USE_PARTICLE_FX_ASSET, new InputArgument[] { "scr_carsteal4" });

                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                        Function.Call<int>(Hash.START_PARTICLE_FX_NON_LOOPED_AT_COORD, new InputArgument[] { "scr_carsteal4_wheel_burnout", LocX9, LocY9, LocZ9, 0, 0, 0, size, 0, 1, 0 });
                        Function.Call(Hash.SET_PARTICLE_FX_NON_LOOPED_COLOUR, new InputArgument[] { R, G, B });
                    }
                    else
                    {
                        Function.Call(Hash.REQUEST_NAMED_PTFX_ASSET, new InputArgument[] { "scr_carsteal4" });

                    }
                }





            }



        }


        catch { }



    }


    /// <summary>
    /// Runs on every key press. It refreshes player, and veh when in a vehicle, so the other
    /// handlers get a current player even before the first timer tick.
    /// </summary>
    public void OnKeyDown(object o, KeyEventArgs e)
    {

        player = Game.Player.Character;

        
        if (player.IsInVehicle())
        {
            veh = player.CurrentVehicle;
        }

        // The test requires that no menu is open, so F5 opens the main menu. While it is visible,
        // IsAnyMenuOpen is true and F5 leaves it as it is.
        if ((e.KeyCode == Keys.F5) && _menuPool.IsAnyMenuOpen() == false)
        {
            mainMenu.Visible = !mainMenu.Visible;
           
        }

    }

}
