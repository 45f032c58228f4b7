// Stand-in for Microsoft XNA Framework 3.1 (not available here): a graphics device, sprite batch and
// effect that take the game's calls and draw nothing.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum ClearOptions { Target = 1, DepthBuffer = 2 }
    public enum PrimitiveType { LineStrip, TriangleList, TriangleStrip, TriangleFan }
    public enum CullMode { None }
    public enum CompareFunction { Greater, GreaterEqual }
    public enum BlendFunction { Add }
    public enum Blend { Zero, One, SourceAlpha, InverseSourceAlpha }
    public enum FillMode { Solid }
    public enum SurfaceFormat { Color }

    public struct Color
    {
        uint packed;

        public Color(byte r, byte g, byte b) : this(r, g, b, 255) { }

        public Color(byte r, byte g, byte b, byte a)
        {
            packed = ((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b;
        }

        public Color(float r, float g, float b, float a)
            : this(ToByte(r), ToByte(g), ToByte(b), ToByte(a)) { }

        public Color(Vector3 v) : this(v.X, v.Y, v.Z, 1) { }

        public Color(Vector4 v) : this(v.X, v.Y, v.Z, v.W) { }

        static byte ToByte(float f)
        {
            return (byte)(MathHelper.Clamp(f, 0, 1) * 255 + 0.5f);
        }

        public byte A { get { return (byte)(packed >> 24); } set { packed = (packed & 0x00FFFFFF) | ((uint)value << 24); } }
        public byte R { get { return (byte)(packed >> 16); } set { packed = (packed & 0xFF00FFFF) | ((uint)value << 16); } }
        public byte G { get { return (byte)(packed >> 8); } set { packed = (packed & 0xFFFF00FF) | ((uint)value << 8); } }
        public byte B { get { return (byte)packed; } set { packed = (packed & 0xFFFFFF00) | value; } }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color CadetBlue { get { return new Color(95, 158, 160); } }
        public static Color DarkBlue { get { return new Color(0, 0, 139); } }
        public static Color DarkGray { get { return new Color(169, 169, 169); } }
        public static Color Gray { get { return new Color(128, 128, 128); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Maroon { get { return new Color(128, 0, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Silver { get { return new Color(192, 192, 192); } }
    }

    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class DisplayMode
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public SurfaceFormat Format { get { return SurfaceFormat.Color; } }
    }

    public class GraphicsAdapter
    {
        public static GraphicsAdapter DefaultAdapter { get { return new GraphicsAdapter(); } }

        /// <summary>The size of the primary screen.</summary>
        public DisplayMode CurrentDisplayMode
        {
            get
            {
                var screen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                return new DisplayMode { Width = screen.Width, Height = screen.Height };
            }
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
    }

    public class RenderState
    {
        public CullMode CullMode { get; set; }
        public bool DepthBufferEnable { get; set; }
        public CompareFunction DepthBufferFunction { get; set; }
        public BlendFunction BlendFunction { get; set; }
        public Blend SourceBlend { get; set; }
        public Blend DestinationBlend { get; set; }
        public CompareFunction AlphaFunction { get; set; }
        public bool AlphaBlendEnable { get; set; }
        public bool AlphaTestEnable { get; set; }
        public BlendFunction AlphaBlendOperation { get; set; }
        public Blend AlphaSourceBlend { get; set; }
        public Blend AlphaDestinationBlend { get; set; }
        public bool SeparateAlphaBlendEnabled { get; set; }
        public FillMode FillMode { get; set; }
        public int ReferenceAlpha { get; set; }
    }

    public class GraphicsDevice
    {
        internal GraphicsDevice()
        {
            PresentationParameters = new PresentationParameters();
            RenderState = new RenderState();
        }

        public Viewport Viewport { get; set; }
        public PresentationParameters PresentationParameters { get; private set; }
        public RenderState RenderState { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public DisplayMode DisplayMode { get { return GraphicsAdapter.DefaultAdapter.CurrentDisplayMode; } }

        public void Clear(ClearOptions options, Color color, float depth, int stencil) { }

        /// <summary>
        /// Ignored: drawing is not redirected, and GetTexture below gives a blank texture, whereas
        /// in XNA it would hold what was drawn to the target.
        /// </summary>
        public void SetRenderTarget(int index, RenderTarget2D target) { }

        /// <summary>Checks that the vertices hold the primitives asked for, and draws nothing.</summary>
        public void DrawUserPrimitives<T>(PrimitiveType type, T[] vertices, int offset, int primitiveCount) where T : struct
        {
            int needed = type == PrimitiveType.TriangleList ? 3 * primitiveCount
                : type == PrimitiveType.LineStrip ? primitiveCount + 1 : primitiveCount + 2;
            if (primitiveCount <= 0 || offset < 0 || offset + needed > vertices.Length)
                throw new ArgumentOutOfRangeException("primitiveCount");
        }
    }

    public abstract class Texture
    {
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public class RenderTarget2D
    {
        public RenderTarget2D(GraphicsDevice device, int width, int height, int levels, SurfaceFormat format) { }

        public Texture2D GetTexture() { return new Texture2D(); }
    }

    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice device) { }
        /// <summary>
        /// Begin, Draw and End keep no state here, so a missing or doubled Begin or End is not
        /// reported, where XNA throws an InvalidOperationException.
        /// </summary>
        public void Begin() { }
        public void Draw(Texture2D texture, Rectangle destination, Color color) { }
        public void End() { }
    }

    public struct VertexElement
    {
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice device, VertexElement[] elements) { }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;
        /// <summary>
        /// Only the counts match XNA's declarations of two and three elements; these elements hold
        /// no format, offset or usage.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[2];
    }

    public struct VertexPositionColorTexture
    {
        public Vector3 Position;
        public Color Color;
        public Vector2 TextureCoordinate;
        public static readonly VertexElement[] VertexElements = new VertexElement[3];
    }

    public class EffectParameter
    {
        public void SetValue(Matrix value) { }
        public void SetValue(float value) { }
        public void SetValue(Texture value) { }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        public readonly List<EffectPass> Passes = new List<EffectPass> { new EffectPass() };
    }

    /// <summary>An effect's parameters or techniques by name, made when first asked for.</summary>
    public class EffectCollection<T> where T : new()
    {
        Dictionary<string, T> items = new Dictionary<string, T>();

        public T this[string name]
        {
            get
            {
                // An unknown name gets a fresh entry here, where XNA returns null for a name the
                // effect does not define.
                if (!items.ContainsKey(name))
                    items[name] = new T();
                return items[name];
            }
        }
    }

    /// <summary>A blank effect: each technique has one pass, which draws nothing.</summary>
    public class Effect
    {
        internal Effect()
        {
            Parameters = new EffectCollection<EffectParameter>();
            Techniques = new EffectCollection<EffectTechnique>();
            CurrentTechnique = Techniques["Default"];
        }

        public EffectCollection<EffectParameter> Parameters { get; private set; }
        public EffectCollection<EffectTechnique> Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }
        public void Begin() { }
        public void End() { }
    }

    public class BasicEffect : Effect
    {
    }
}
