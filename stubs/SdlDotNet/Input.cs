// Stand-in for SdlDotNet.Input (SdlDotNet 6.x is not served by any registry): keyboard, mouse
// cursor and joystick state. Hands each call on to Tao.Sdl (SDL 1.2).
using System;
using Tao.Sdl;

namespace SdlDotNet.Input
{
    /// <summary>
    /// Only the keys listed here exist in this stub, while SdlDotNet's Key enum covers every SDL
    /// key.
    /// </summary>
    public enum Key
    {
        Escape = Sdl.SDLK_ESCAPE,
        A = Sdl.SDLK_a,
        B = Sdl.SDLK_b,
        C = Sdl.SDLK_c,
        I = Sdl.SDLK_i,
        Q = Sdl.SDLK_q,
        S = Sdl.SDLK_s,
        V = Sdl.SDLK_v,
        X = Sdl.SDLK_x,
        Z = Sdl.SDLK_z,
        Delete = Sdl.SDLK_DELETE,
        UpArrow = Sdl.SDLK_UP,
        DownArrow = Sdl.SDLK_DOWN,
        RightArrow = Sdl.SDLK_RIGHT,
        LeftArrow = Sdl.SDLK_LEFT,
        F3 = Sdl.SDLK_F3,
        F4 = Sdl.SDLK_F4,
    }

    public class KeyboardState
    {
    }

    // SDL_GetKeyState reflects the events that Events.Poll has pumped.
    public static class Keyboard
    {
        public static bool IsKeyPressed(Key key)
        {
            int count;
            byte[] keys = Sdl.SDL_GetKeyState(out count);
            int k = (int)key;
            return keys != null && k < keys.Length && keys[k] != 0;
        }
    }

    public static class Mouse
    {
        public static bool ShowCursor
        {
            set { Sdl.SDL_ShowCursor(value ? Sdl.SDL_ENABLE : Sdl.SDL_DISABLE); }
        }
    }

    public enum JoystickAxis
    {
        Horizontal = 0,
        Vertical = 1,
    }

    [Flags]
    public enum JoystickHatStates
    {
        Centered = Sdl.SDL_HAT_CENTERED,
        Up = Sdl.SDL_HAT_UP,
        Right = Sdl.SDL_HAT_RIGHT,
        Down = Sdl.SDL_HAT_DOWN,
        Left = Sdl.SDL_HAT_LEFT,
    }

    public enum ButtonKeyState
    {
        NotPressed,
        Pressed,
    }

    public static class Joysticks
    {
        // Returns false when SDL has no joystick support; NumberOfJoysticks is then 0.
        public static bool Initialize()
        {
            return Sdl.SDL_InitSubSystem(Sdl.SDL_INIT_JOYSTICK) == 0;
        }

        public static int NumberOfJoysticks
        {
            get { return Sdl.SDL_NumJoysticks(); }
        }

        public static Joystick OpenJoystick(int index)
        {
            IntPtr handle = Sdl.SDL_JoystickOpen(index);
            if (handle == IntPtr.Zero) throw new InvalidOperationException("SDL_JoystickOpen failed: " + Sdl.SDL_GetError());
            return new Joystick(handle);
        }
    }

    // State is refreshed by SDL while Events.Poll pumps events.
    public class Joystick
    {
        readonly IntPtr handle;

        internal Joystick(IntPtr handle)
        {
            this.handle = handle;
        }

        public int NumberOfButtons
        {
            get { return Sdl.SDL_JoystickNumButtons(handle); }
        }

        // SDL's -32768..32767 mapped onto 0..1; about 0.5 at rest.
        public float GetAxisPosition(JoystickAxis axis)
        {
            return (Sdl.SDL_JoystickGetAxis(handle, (int)axis) + 32768) / 65535f;
        }

        public JoystickHatStates GetHatState(int hat)
        {
            return (JoystickHatStates)Sdl.SDL_JoystickGetHat(handle, hat);
        }

        public ButtonKeyState GetButtonState(int button)
        {
            return Sdl.SDL_JoystickGetButton(handle, button) != 0 ? ButtonKeyState.Pressed : ButtonKeyState.NotPressed;
        }
    }
}
