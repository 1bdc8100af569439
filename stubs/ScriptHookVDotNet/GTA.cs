// A plain stand-in for Grand Theft Auto V and its script host, ScriptHookVDotNet: not the game,
// only the members that the script calls, over a world of one player and one vehicle.
// Natives are not run: each call is printed on one line. ScriptHost.cs is the host's loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;

        internal void RaiseTick() => Tick?.Invoke(this, EventArgs.Empty);
        internal void RaiseKeyDown(Keys key) => KeyDown?.Invoke(this, new KeyEventArgs(key));
    }

    public static class Game
    {
        internal static readonly HashSet<Keys> PressedKeys = new HashSet<Keys>();

        public static Player Player { get; internal set; }

        // What the NativeUI replacement reads its keys through: a key counts for the frame after it is typed.
        public static bool IsKeyPressed(Keys key) => PressedKeys.Contains(key);
    }

    public sealed class Player
    {
        public Ped Character { get; } = new Ped();
    }

    public sealed class Ped
    {
        public Vehicle CurrentVehicle { get; internal set; }

        public bool IsInVehicle() => CurrentVehicle != null;
    }

    public sealed class Vehicle
    {
        public Vector3 Position { get; internal set; } = new Vector3(100f, 200f, 30f);

        public override string ToString() => "vehicle";
    }

    public static class UI
    {
        public static void Notify(string message) => Console.WriteLine("Notify: " + message);
    }
}

namespace GTA.Math
{
    public struct Vector3
    {
        public float X, Y, Z;

        internal Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}

namespace GTA.Native
{
    public enum Hash
    {
        REQUEST_NAMED_PTFX_ASSET,
        HAS_NAMED_PTFX_ASSET_LOADED,
        USE_PARTICLE_FX_ASSET,
        START_PARTICLE_FX_NON_LOOPED_ON_ENTITY,
        START_PARTICLE_FX_NON_LOOPED_AT_COORD,
        SET_PARTICLE_FX_NON_LOOPED_COLOUR
    }

    public sealed class InputArgument
    {
        internal readonly string Text;

        private InputArgument(object value)
        {
            Text = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static implicit operator InputArgument(string value) => new InputArgument(value);
        public static implicit operator InputArgument(float value) => new InputArgument(value);
        public static implicit operator InputArgument(int value) => new InputArgument(value);
        // Like an entity's handle, a vehicle that is not there cannot be passed.
        public static implicit operator InputArgument(Vehicle value) => new InputArgument(value.ToString());
    }

    public static class Function
    {
        internal static readonly HashSet<string> RequestedAssets = new HashSet<string>();

        public static void Call(Hash hash, params InputArgument[] arguments) => Call<object>(hash, arguments);

        public static T Call<T>(Hash hash, params InputArgument[] arguments)
        {
            string[] texts = Array.ConvertAll(arguments, argument => argument.Text);
            Console.WriteLine(hash + "(" + string.Join(", ", texts) + ")");
            if (hash == Hash.REQUEST_NAMED_PTFX_ASSET)
            {
                RequestedAssets.Add(texts[0]);
            }
            if (hash == Hash.HAS_NAMED_PTFX_ASSET_LOADED)
            {
                return (T)(object)RequestedAssets.Contains(texts[0]);
            }
            return default(T);
        }
    }
}
