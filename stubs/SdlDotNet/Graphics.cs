// Stand-in for SdlDotNet.Graphics (SdlDotNet 6.x is not served by any registry): window, OpenGL
// attributes and software surfaces. Hands each call on to Tao.Sdl (SDL 1.2 and SDL_image).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SdlDotNet.Core;
using Tao.Sdl;

namespace SdlDotNet.Graphics
{
    /// <summary>
    /// This stub defines only these six attributes, while SdlDotNet's OpenGLAttr also has others,
    /// such as the depth and stencil buffer sizes.
    /// </summary>
    public enum OpenGLAttr
    {
        RedSize = Sdl.SDL_GL_RED_SIZE,
        GreenSize = Sdl.SDL_GL_GREEN_SIZE,
        BlueSize = Sdl.SDL_GL_BLUE_SIZE,
        AlphaSize = Sdl.SDL_GL_ALPHA_SIZE,
        DoubleBuffer = Sdl.SDL_GL_DOUBLEBUFFER,
        SwapControl = Sdl.SDL_GL_SWAP_CONTROL,
    }

    public class VideoResizeEventArgs : SdlEventArgs
    {
        public VideoResizeEventArgs(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public static class Video
    {
        public static void Initialize()
        {
            int r = Sdl.SDL_WasInit(0) == 0
                ? Sdl.SDL_Init(Sdl.SDL_INIT_VIDEO | Sdl.SDL_INIT_NOPARACHUTE)
                : Sdl.SDL_InitSubSystem(Sdl.SDL_INIT_VIDEO);
            if (r != 0) throw new InvalidOperationException("SDL video init failed: " + Sdl.SDL_GetError());
        }

        public static void SetVideoMode(int width, int height)
        {
            SetVideoMode(width, height, 0, false, false, false, false, true);
        }

        /// <summary>
        /// This stub returns nothing, whereas SdlDotNet's SetVideoMode returns the screen Surface.
        /// A bitsPerPixel of 0 lets SDL 1.2 use the current display depth.
        /// </summary>
        public static void SetVideoMode(int width, int height, int bitsPerPixel, bool resizable, bool openGL,
            bool fullScreen, bool hardwareSurface, bool frame)
        {
            int flags = hardwareSurface ? Sdl.SDL_HWSURFACE : Sdl.SDL_SWSURFACE;
            if (resizable) flags |= Sdl.SDL_RESIZABLE;
            if (openGL) flags |= Sdl.SDL_OPENGL;
            if (fullScreen) flags |= Sdl.SDL_FULLSCREEN;
            if (!frame) flags |= Sdl.SDL_NOFRAME;
            if (Sdl.SDL_SetVideoMode(width, height, bitsPerPixel, flags) == IntPtr.Zero)
                throw new InvalidOperationException("SDL_SetVideoMode failed: " + Sdl.SDL_GetError());
        }

        public static string WindowCaption
        {
            set { Sdl.SDL_WM_SetCaption(value, null); }
        }

        // SDL 1.2 takes the icon only before the first SetVideoMode. The icon is copied into an
        // ARGB surface whose alpha SDL turns into the icon mask; SDL keeps its own copy.
        public static void WindowIcon(Icon icon)
        {
            using (Bitmap bmp = icon.ToBitmap())
            {
                int w = bmp.Width, h = bmp.Height;
                IntPtr surf = Sdl.SDL_CreateRGBSurface(Sdl.SDL_SWSURFACE | Sdl.SDL_SRCALPHA, w, h, 32,
                    0x00ff0000, 0x0000ff00, 0x000000ff, unchecked((int)0xff000000));
                if (surf == IntPtr.Zero) throw new InvalidOperationException("SDL_CreateRGBSurface failed: " + Sdl.SDL_GetError());
                try
                {
                    BitmapData data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    try
                    {
                        SurfaceHeader s = SurfaceHeader.Read(surf);
                        byte[] row = new byte[w * 4];
                        for (int y = 0; y < h; y++)
                        {
                            Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, row.Length);
                            Marshal.Copy(row, 0, s.pixels + y * s.pitch, row.Length);
                        }
                    }
                    finally
                    {
                        bmp.UnlockBits(data);
                    }
                    Sdl.SDL_WM_SetIcon(surf, null);
                }
                finally
                {
                    Sdl.SDL_FreeSurface(surf);
                }
            }
        }

        public static void GLSetAttribute(OpenGLAttr attribute, int value)
        {
            Sdl.SDL_GL_SetAttribute((int)attribute, value);
        }

        public static void GLSwapBuffers()
        {
            Sdl.SDL_GL_SwapBuffers();
        }
    }

    public static class VideoInfo
    {
        static Sdl.SDL_VideoInfo Get()
        {
            IntPtr p = Sdl.SDL_GetVideoInfo();
            if (p == IntPtr.Zero) throw new InvalidOperationException("SDL_GetVideoInfo failed: " + Sdl.SDL_GetError());
            return (Sdl.SDL_VideoInfo)Marshal.PtrToStructure(p, typeof(Sdl.SDL_VideoInfo));
        }

        public static int ScreenWidth { get { return Get().current_w; } }
        public static int ScreenHeight { get { return Get().current_h; } }
        public static bool HasHardwareBlits { get { return Get().blit_hw != 0; } }
    }

    // The leading fields of SDL 1.2's SDL_Surface with natural C alignment. Tao.Sdl's own
    // SDL_Surface is packed to 4 bytes, which misplaces the pointers on 64-bit systems.
    [StructLayout(LayoutKind.Sequential)]
    struct SurfaceHeader
    {
        public uint flags;
        public IntPtr format;
        public int w;
        public int h;
        public ushort pitch;
        public IntPtr pixels;

        public static SurfaceHeader Read(IntPtr surface)
        {
            return (SurfaceHeader)Marshal.PtrToStructure(surface, typeof(SurfaceHeader));
        }
    }

    public class Surface
    {
        IntPtr handle;

        public Surface(string file)
        {
            handle = SdlImage.IMG_Load(file);
            if (handle == IntPtr.Zero) throw new InvalidOperationException("IMG_Load failed for " + file + ": " + Sdl.SDL_GetError());
        }

        public Surface(byte[] data)
        {
            handle = MemoryLoader.Load(data, rw => SdlImage.IMG_Load_RW(rw, 1));
            if (handle == IntPtr.Zero) throw new InvalidOperationException("IMG_Load_RW failed: " + Sdl.SDL_GetError());
        }

        // 32-bit surfaces keep their bytes in R,G,B,A order in memory on little-endian machines.
        public Surface(int width, int height, int bitsPerPixel, bool alpha)
        {
            int r = 0, g = 0, b = 0, a = 0;
            if (bitsPerPixel == 32)
            {
                r = 0x000000ff; g = 0x0000ff00; b = 0x00ff0000;
                if (alpha) a = unchecked((int)0xff000000);
            }
            Create(alpha ? Sdl.SDL_SRCALPHA : 0, width, height, bitsPerPixel, r, g, b, a);
        }

        public Surface(int width, int height, int bitsPerPixel, int redMask, int greenMask, int blueMask, int alphaMask)
        {
            Create(0, width, height, bitsPerPixel, redMask, greenMask, blueMask, alphaMask);
        }

        void Create(int flags, int w, int h, int bpp, int r, int g, int b, int a)
        {
            handle = Sdl.SDL_CreateRGBSurface(Sdl.SDL_SWSURFACE | flags, w, h, bpp, r, g, b, a);
            if (handle == IntPtr.Zero) throw new InvalidOperationException("SDL_CreateRGBSurface failed: " + Sdl.SDL_GetError());
        }

        IntPtr Handle
        {
            get
            {
                if (handle == IntPtr.Zero) throw new ObjectDisposedException("Surface");
                return handle;
            }
        }

        SurfaceHeader Info
        {
            get { return SurfaceHeader.Read(Handle); }
        }

        public int Width { get { return Info.w; } }
        public int Height { get { return Info.h; } }

        // 255 clears SDL_SRCALPHA: a later blit from this surface then copies its pixels, alpha
        // included, instead of blending them (opaque sources get alpha 255 in the destination).
        // Any other value blends with SDL_SRCALPHA set.
        public byte Alpha
        {
            set
            {
                Sdl.SDL_SetAlpha(Handle, value == 255 ? 0 : Sdl.SDL_SRCALPHA, value);
            }
        }

        // Surfaces here are plain software surfaces (no RLE, no video memory): SDL never needs them
        // locked and their pixels stay put, so the pointer stays valid until Close.
        public IntPtr Pixels { get { return Info.pixels; } }

        public void Fill(Color color)
        {
            SurfaceHeader s = Info;
            Sdl.SDL_Rect rect = new Sdl.SDL_Rect(0, 0, (short)s.w, (short)s.h);
            int pixel = Sdl.SDL_MapRGBA(s.format, color.R, color.G, color.B, color.A);
            if (Sdl.SDL_FillRect(handle, ref rect, pixel) != 0)
                throw new InvalidOperationException("SDL_FillRect failed: " + Sdl.SDL_GetError());
        }

        public void Blit(Surface source, Point destination)
        {
            SurfaceHeader s = source.Info;
            Sdl.SDL_Rect src = new Sdl.SDL_Rect(0, 0, (short)s.w, (short)s.h);
            Sdl.SDL_Rect dst = new Sdl.SDL_Rect((short)destination.X, (short)destination.Y, 0, 0);
            if (Sdl.SDL_BlitSurface(source.handle, ref src, Handle, ref dst) < 0)
                throw new InvalidOperationException("SDL_BlitSurface failed: " + Sdl.SDL_GetError());
        }

        public void Close()
        {
            if (handle != IntPtr.Zero) Sdl.SDL_FreeSurface(handle);
            handle = IntPtr.Zero;
        }
    }
}
