using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

// Each test runs the script in the stand-in host's own loop, in a fresh game folder, and reads
// back what it prints and the settings file it saves. The runs share the working folder and the
// standard streams, so the tests stay in this one class, which xunit runs one test at a time.
public class SmokeSpawnerTests : IDisposable
{
    private const string Burst = "START_PARTICLE_FX_NON_LOOPED_ON_ENTITY";
    private const string TrailBurst = "START_PARTICLE_FX_NON_LOOPED_AT_COORD";
    private const string Colour = "SET_PARTICLE_FX_NON_LOOPED_COLOUR";
    /// <summary>
    /// A valid saved file, which tests change with string Replace to make a bad file or one with an
    /// extra or missing node.
    /// </summary>
    private const string Settings = "<appSettings><configuration><SmokeActivate>True</SmokeActivate>"
        + "<SmokeTyp>2</SmokeTyp><SmokeTypIndex>1</SmokeTypIndex><SmokeSize>0.6</SmokeSize><SmokeSizeIndex>1</SmokeSizeIndex>"
        + "<SmokeColor>~g~Green</SmokeColor><SmokeColorIndex>2</SmokeColorIndex><SmokeLengh>1</SmokeLengh>"
        + "<SmokeLenghIndex>0</SmokeLenghIndex><SmokeRainbow>False</SmokeRainbow></configuration></appSettings>";

    /// <summary>
    /// xunit makes a new instance for each test, so with the Guid every test gets a folder of its
    /// own, and Dispose deletes it.
    /// </summary>
    private readonly string game = Path.Combine(Path.GetTempPath(), "SmokeSpawnerTests-" + Guid.NewGuid());

    public SmokeSpawnerTests()
    {
        // The host loads only the top level of scripts, so the SmokeSpawner subfolder, where the
        // settings file and banner go, is never searched for assemblies.
        Directory.CreateDirectory(Path.Combine(game, "scripts", "SmokeSpawner"));
        File.Copy(typeof(SmokeSpawner).Assembly.Location, Path.Combine(game, "scripts", "SmokeSpawner.dll"));
        File.Copy(typeof(NativeUI.UIMenu).Assembly.Location, Path.Combine(game, "scripts", "NativeUI.dll"));
    }

    /// <summary>
    /// The recursive delete also removes any settings file saved, so no test starts from another
    /// test's file.
    /// </summary>
    public void Dispose() => Directory.Delete(game, true);

    private string SettingsFile => Path.Combine(game, "scripts", "SmokeSpawner", "SaveSettings.xml");

    private string Run(params string[] commands)
    {
        // Saved first so that the finally block restores them even when Main throws, keeping later
        // tests on the real streams and folder.
        TextReader input = Console.In;
        TextWriter output = Console.Out;
        string folder = Environment.CurrentDirectory;
        StringWriter printed = new StringWriter();
        // Main reads until the input ends, so the run stops right after the last command; each key
        // name runs one frame at once.
        Console.SetIn(new StringReader(string.Join("\n", commands)));
        Console.SetOut(printed);
        Environment.CurrentDirectory = game;
        try
        {
            ScriptHost.Program.Main();
        }
        finally
        {
            Console.SetIn(input);
            Console.SetOut(output);
            Environment.CurrentDirectory = folder;
        }
        return printed.ToString();
    }

    // Each menu drawn, from its title to its last item.
    private static List<string[]> Menus(string output) =>
        output.Split(new[] { "\n\n" }, StringSplitOptions.None)
            .Where(part => part.Contains("Smoke Spawner 2\n"))
            .Select(part => part.Substring(part.IndexOf("Smoke Spawner 2\n")).Split('\n'))
            .ToList();

    // The arguments of each call to the native, in order.
    private static List<string[]> Calls(string output, string native) =>
        output.Split('\n')
            .Where(line => line.StartsWith(native + "("))
            .Select(line => line.Substring(native.Length + 1).TrimEnd(')').Split(new[] { ", " }, StringSplitOptions.None))
            .ToList();

    // The trail bursts of each tick whose bursts on the vehicle came before and after it.
    private static List<List<string[]>> TrailTicks(string output)
    {
        // Splitting on the start of every on-vehicle burst call leaves the text between two such
        // calls in each piece. With "a B(x) t1 B(y) t2" the pieces are "a", "x) t1", "y) t2";
        // Skip(1) drops the text before the first burst and Take(Length - 2) drops the tail with
        // no burst after it, leaving only "x) t1".
        string[] ticks = output.Split(new[] { Burst + "(" }, StringSplitOptions.None);
        return ticks.Skip(1).Take(ticks.Length - 2).Select(tick => Calls(tick, TrailBurst)).ToList();
    }

    /// <summary>
    /// The stub host prints numbers in the invariant culture, so they must be parsed the same way
    /// or a comma-decimal culture would misread "0.6".
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    [Fact]
    public void F5OpensTheMenuUpAndDownMoveTheHighlightAndBackClosesIt()
    {
        // A menu is printed only when its text changes. F5 draws menu 0, Down draws 1, Up draws 2,
        // and the second Up wraps, Step(0, 7, true) = 6 % 7 = 6, to Save Settings in menu 3. Back
        // prints nothing; Return does nothing while the menu is closed; and F5 prints menu 4 again
        // because closing cleared the last text drawn.
        string output = Run("F5", "Down", "Up", "Up", "Back", "Return", "F5");

        List<string[]> menus = Menus(output);
        // Row 0 is the title, row 1 the subtitle, and items start at row 2; with no banner file
        // there is no banner line.
        Assert.Equal(new[] { "Smoke Spawner 2", "~b~Settings", "> [ ] Activate Smoke?", "  Smoke Typ < 1 >", "  Smoke Size < 0.4 >",
            "  Smoke Color < ~r~Red >", "  Smoke Lengh < 1 > (disabled)", "  [ ] Activate Rainbow?", "  [ ] Save Settings?" }, menus[0]);
        Assert.Equal("> Smoke Typ < 1 >", menus[1][3]);
        Assert.Equal("> [ ] Activate Smoke?", menus[2][2]);
        Assert.Equal("> [ ] Save Settings?", menus[3][8]);
        // Closed by Back, the menu ticks nothing on Return, and F5 opens it again.
        Assert.Equal(5, menus.Count);
        Assert.DoesNotContain("Notify", output);
        Assert.DoesNotContain("banner: ", output);
    }

    [Fact]
    public void ActivateTurnsTheSmokeOnInAVehicleOnly()
    {
        string driving = Run("drive", "F5", "Return", "wait 300");
        Assert.Contains("Notify: ~b~Smoke On :  True", driving);
        Assert.NotEmpty(Calls(driving, Burst));
        Assert.All(Calls(driving, Burst), burst => Assert.Equal("vehicle", burst[1]));

        // A fresh host run without "drive" leaves the player on foot, so the tick is refused and
        // the first item stays unticked in the last menu.
        string walking = Run("F5", "Return", "wait 300");
        Assert.Contains("Notify: Currently not in a vehicle!", walking);
        Assert.Equal("> [ ] Activate Smoke?", Menus(walking).Last()[2]);
        Assert.Empty(Calls(walking, Burst));
    }

    [Fact]
    public void Type5EmitsFromEightPointsAcrossTheVehicle()
    {
        // Right four times moves the type list from index 0 to 4; Up returns to Activate before
        // Return ticks it.
        List<string[]> bursts = Calls(Run("drive", "F5", "Down", "Right", "Right", "Right", "Right", "Up", "Return", "wait 300"), Burst);

        // The last tick's bursts.
        Assert.Equal(new[] { -3.94f, -2.815f, -1.687f, -0.562f, 0.562f, 1.687f, 2.815f, 3.94f },
            bursts.Skip(bursts.Count - 8).Select(burst => Number(burst[2])).OrderBy(x => x));
    }

    [Fact]
    public void EveryBurstHasTheChosenSize()
    {
        // Left twice from the first size wraps to the second-to-last entry, whose value the test
        // expects as the ninth argument of every burst.
        List<string[]> bursts = Calls(Run("drive", "F5", "Down", "Down", "Left", "Left", "Up", "Up", "Return", "wait 300"), Burst);

        Assert.NotEmpty(bursts);
        Assert.All(bursts, burst => Assert.Equal("2.8", burst[8]));
    }

    [Fact]
    public void TheChosenColourIsPassedWithTheBursts()
    {
        // Three Downs reach Smoke Color, three Rights choose the fourth colour, and three Ups
        // return to Activate.
        string output = Run("drive", "F5", "Down", "Down", "Down", "Right", "Right", "Right", "Up", "Up", "Up", "Return", "wait 300");

        Assert.NotEmpty(Calls(output, Colour));
        Assert.All(Calls(output, Colour), colour => Assert.Equal(new[] { "0", "200", "200" }, colour));
    }

    [Fact]
    public void Type3DrawsATrailOfPositionsTheVehicleHad()
    {
        // Type 3 is chosen and Smoke Lengh, then enabled, is moved three places; after 1.5 s the
        // highlight goes back to Smoke Typ and Right switches to type 4.
        string output = Run("drive", "F5", "Return", "Down", "Right", "Right", "Down", "Down", "Down", "Right", "Right", "Right",
            "wait 1500", "Up", "Up", "Up", "Right", "wait 300");

        List<string[]> menus = Menus(output);
        Assert.Equal("  Smoke Lengh < 1 >", menus.First(menu => menu[3] == "> Smoke Typ < 3 >")[6]);
        Assert.Equal("  Smoke Lengh < 1 > (disabled)", menus.Last()[6]);
        int typeChanged = output.IndexOf("> Smoke Typ < 4 >");
        // Only the output before type 4 is highlighted counts, so ticks of the trail type are
        // checked alone.
        List<List<string[]>> ticks = TrailTicks(output.Substring(0, typeChanged));
        List<string[]> trail = ticks.Skip(ticks.Count - 20).SelectMany(tick => tick).ToList();
        Assert.All(ticks.Skip(ticks.Count - 20), tick => Assert.Equal(3, tick.Count));
        // The host moves the vehicle one unit along Y each frame from 200 at X 100 and Z 30, so
        // past positions lie above 200 in Y, with the same X and Z 0.2 above the vehicle.
        Assert.All(trail, point => Assert.Equal(new[] { 100f, 30.2f }, new[] { Number(point[1]), Number(point[3]) }));
        Assert.All(trail, point => Assert.True(Number(point[2]) > 200f));
        // More than one Y shows the points follow the vehicle's past positions, not one fixed
        // point.
        Assert.True(trail.Select(point => point[2]).Distinct().Count() > 1);
        Assert.Empty(Calls(output.Substring(typeChanged), TrailBurst));
    }

    [Fact]
    public void RainbowStepsTheColourEachSecondAndWrapsFromMagentaToRed()
    {
        string output = Run("drive", "F5", "Return", "Down", "Down", "Down", "Left", "Left", "Left", "Down", "Down", "Return", "wait 2200");

        List<string> colours = Calls(output, Colour).Select(colour => string.Join(" ", colour)).ToList();
        // Keeps the first colour and each one that differs from the colour before it, so a colour
        // held for many ticks counts once.
        List<string> changes = colours.Where((colour, i) => i == 0 || colour != colours[i - 1]).ToList();
        Assert.Equal(new[] { "250 0 0", "250 250 250", "0 0 0", "250 0 250", "250 0 0", "250 250 0" }, changes);
    }

    [Fact]
    public void SavedSettingsComeBackAtTheNextStart()
    {
        // The last Down and Return tick Activate Rainbow, and the final Down and Return tick Save
        // Settings.
        string saving = Run("drive", "F5", "Return", "Down", "Right", "Right", "Down", "Right", "Down", "Down", "Right", "Right",
            "Down", "Return", "Down", "Return");
        Assert.Contains("Notify: ~r~Your settings have been saved!", saving);
        // After saving, the Save Settings box is shown unticked again.
        Assert.Equal("> [ ] Save Settings?", Menus(saving).Last()[8]);

        string output = Run("drive", "F5", "wait 300");
        Assert.DoesNotContain("could not be loaded", output);
        Assert.Equal(new[] { "> [x] Activate Smoke?", "  Smoke Typ < 3 >", "  Smoke Size < 0.6 >", "  Smoke Color < ~r~Red >",
            "  Smoke Lengh < 3 >", "  [x] Activate Rainbow?", "  [ ] Save Settings?" }, Menus(output)[0].Skip(2));
        Assert.NotEmpty(Calls(output, Burst));
        // Arguments 2 to 4 are the burst's offsets and argument 8 its size, all as saved.
        Assert.All(Calls(output, Burst), burst => Assert.Equal(new[] { "-0.15", "1", "-0.3", "0.6" }, burst.Skip(2).Take(3).Concat(burst.Skip(8).Take(1))));
        Assert.All(Calls(output, Colour), colour => Assert.Equal(new[] { "250", "0", "0" }, colour));
        Assert.All(TrailTicks(output), tick => Assert.Equal(2, tick.Count));
    }

    [Fact]
    public void ASavedFileOutOfRangeOrWithAnUnknownColourIsRefused()
    {
        // One file has a type out of range, the other a colour name that is not among the choices;
        // both are refused even though SmokeActivate is True.
        foreach (string refused in new[] { Settings.Replace("<SmokeTyp>2<", "<SmokeTyp>7<"), Settings.Replace("~g~Green", "Purple") })
        {
            File.WriteAllText(SettingsFile, refused);
            string output = Run("drive", "F5", "wait 200");

            Assert.Contains("Notify: ~r~The file could not be loaded", output);
            Assert.Equal(new[] { "  Smoke Typ < 1 >", "  Smoke Size < 0.4 >", "  Smoke Color < ~r~Red >" }, Menus(output)[0].Skip(3).Take(3));
            Assert.Empty(Calls(output, Burst));
        }
    }

    [Fact]
    public void SavingUpdatesAFileInPlaceAndRewritesOneMissingANode()
    {
        File.WriteAllText(SettingsFile, Settings.Replace("</configuration>", "<Note>kept</Note></configuration>"));
        // The loaded type index 1 moves to type 3; Up twice wraps to Save Settings and Return
        // saves.
        Run("F5", "Down", "Right", "Up", "Up", "Return");
        XElement saved = XElement.Load(SettingsFile).Element("configuration");
        Assert.Equal("kept", (string)saved.Element("Note"));
        Assert.Equal("3", (string)saved.Element("SmokeTyp"));
        Assert.Equal("~g~Green", (string)saved.Element("SmokeColor"));

        // A file lacking the SmokeRainbow node is rewritten whole, so the unknown Note node is
        // lost.
        File.WriteAllText(SettingsFile, Settings.Replace("<SmokeRainbow>False</SmokeRainbow>", "<Note>dropped</Note>"));
        Run("F5", "Up", "Return");
        saved = XElement.Load(SettingsFile).Element("configuration");
        Assert.Null(saved.Element("Note"));
        Assert.Equal("False", (string)saved.Element("SmokeRainbow"));
    }

    [Fact]
    public void TheBannerIsSetWhenItsFileExists()
    {
        // An empty file is enough, since only its existence is checked before the banner is set.
        File.WriteAllBytes(Path.Combine(game, "scripts", "SmokeSpawner", "banner.png"), new byte[0]);

        // The path is relative to the game folder the host runs in, and its banner line comes just
        // before the title.
        Assert.Contains("banner: scripts\\SmokeSpawner\\banner.png\nSmoke Spawner 2\n", Run("F5"));
    }
}
