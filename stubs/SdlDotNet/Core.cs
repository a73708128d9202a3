// Stand-in for SdlDotNet.Core (SdlDotNet 6.x is not served by any registry): event pump and
// 3D vector used by src/. Events hand each call on to Tao.Sdl (SDL 1.2).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Tao.Sdl;

namespace SdlDotNet.Core
{
    public class SdlEventArgs : EventArgs
    {
    }

    public class QuitEventArgs : SdlEventArgs
    {
    }

    public static class Events
    {
        static readonly Queue<SdlEventArgs> pending = new Queue<SdlEventArgs>();

        public static event EventHandler<QuitEventArgs> Quit;

        // Takes one event (a posted one first, then SDL's queue) and raises it.
        // Returns false when no event was waiting.
        public static bool Poll()
        {
            SdlEventArgs posted = null;
            lock (pending)
            {
                if (pending.Count > 0) posted = pending.Dequeue();
            }
            if (posted != null)
            {
                Raise(posted);
                return true;
            }
            Sdl.SDL_Event ev;
            if (Sdl.SDL_PollEvent(out ev) == 0) return false;
            if (ev.type == Sdl.SDL_QUIT) Raise(new QuitEventArgs());
            return true;
        }

        // A quit event goes into SDL's own queue as SDL_QUIT; if SDL refuses it (or for any
        // other kind of event) it waits in a local queue for the next Poll.
        public static void Add(SdlEventArgs e)
        {
            if (e == null) throw new ArgumentNullException("e");
            if (e is QuitEventArgs)
            {
                Sdl.SDL_Event ev = new Sdl.SDL_Event();
                ev.type = (byte)Sdl.SDL_QUIT;
                if (Sdl.SDL_PushEvent(out ev) == 0) return;
            }
            lock (pending) pending.Enqueue(e);
        }

        public static void AddEvent(SdlEventArgs e)
        {
            Add(e);
        }

        static void Raise(SdlEventArgs e)
        {
            QuitEventArgs q = e as QuitEventArgs;
            if (q != null && Quit != null) Quit(null, q);
        }
    }

    public struct Vector
    {
        public float X;
        public float Y;
        public float Z;

        public Vector(float x, float y, float z)
        {
            X = x; Y = y; Z = z;
        }

        public Vector(PointF p) : this(p.X, p.Y, 0f)
        {
        }

        public Vector(PointF from, PointF to) : this(to.X - from.X, to.Y - from.Y, 0f)
        {
        }

        public float Length
        {
            get { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }
        }

        // A zero vector has no direction and is returned unchanged.
        public Vector Normalized()
        {
            float len = Length;
            return len == 0f ? this : new Vector(X / len, Y / len, Z / len);
        }

        public static Vector operator +(Vector a, Vector b) { return new Vector(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector operator -(Vector a, Vector b) { return new Vector(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector operator *(Vector v, float s) { return new Vector(v.X * s, v.Y * s, v.Z * s); }
        public static Vector operator *(float s, Vector v) { return v * s; }
        public static bool operator ==(Vector a, Vector b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
        public static bool operator !=(Vector a, Vector b) { return !(a == b); }

        public override bool Equals(object obj)
        {
            return obj is Vector && this == (Vector)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        }
    }

    // Hands a byte array to an SDL loader through a memory SDL_RWops (freed by the loader). The
    // loader decodes the whole file while the array is pinned, so it need not outlive the call.
    static class MemoryLoader
    {
        public static IntPtr Load(byte[] data, Func<IntPtr, IntPtr> load)
        {
            GCHandle pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                IntPtr rw = Sdl.SDL_RWFromMem(pin.AddrOfPinnedObject(), data.Length);
                if (rw == IntPtr.Zero) throw new InvalidOperationException("SDL_RWFromMem failed: " + Sdl.SDL_GetError());
                return load(rw);
            }
            finally
            {
                pin.Free();
            }
        }
    }
}
