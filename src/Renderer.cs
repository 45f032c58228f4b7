using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Gravity
{
    /// <summary>
    ///	A state machine wrapping the graphics device.
    ///	Managed Drawing State informations in terms of effect parameters and renderstates.
    /// </summary>
    class Renderer : Framework.Graphics.IRender
    {
        ////////////////////////////////////////
        // Member Variables

        GraphicsDevice mDevice = null;
        Effect mEffect = null;
        Matrix worldMatrix = Matrix.Identity;
        Matrix projectionMatrix = Matrix.Identity;
        Texture texture = null;
        float layer = 0;
        float alpha = 1;
        VertexDeclaration normalVD = null;
        VertexDeclaration texturedVD = null;
        EffectParameter mParamWorldMatrix = null;
        EffectParameter mParamProjectionMatrix = null;
        EffectParameter mParamTexture = null;
        EffectParameter mParamLayerValue = null;
        RenderTarget2D renderTarget = null;

        ////////////////////////////////////////
        // Accessors

        /// <summary>
        /// Current world transformation matrix.
        /// </summary>
        public Matrix WorldMatrix
        {
            set { worldMatrix = value; }
            get { return worldMatrix; }
        }

        /// <summary>
        /// Allows you to override the default projection transformation in the effect.
        /// Setting the projection matrix to Matrix::Identity allows you to
        /// use Vector4's to specify vertex positions in clip-space coordinates.
        /// </summary>
        public Matrix ProjectionMatrix
        {
            set { projectionMatrix = value; }
            get { return projectionMatrix; }
        }

        /// <summary>
        /// Texture 2d to apply over all mesh faces. Only works in special tehcnique.
        /// </summary>
        public Texture Texture
        {
            // Write-only. Reset does not clear it, so a texture stays bound until replaced.
            set { texture = value; }
        }

        /// <summary>
        /// A layer value that can be used for a variety of per-pixel effects.
        /// Clamps the value passed in to stay below 1.
        /// </summary>
        public float Layer
        {
            set
            {
                layer = value;
                // Only the upper bound is clamped; values below it pass through unchanged.
                if (layer > Framework.Widgets.Layers.Max) layer = Framework.Widgets.Layers.Max;
            }
            get { return layer; }
        }

        /// <summary>
        /// A global alpha value.
        /// </summary>
        public float Alpha
        {
            set { alpha = value; }
            get { return alpha; }
        }

        public Viewport Viewport
        {
            set { mDevice.Viewport = value; }
            get { return mDevice.Viewport; }
        }

        public Viewport MaxViewport
        {
            get
            {
                // Starts from the current viewport, so only the rectangle changes and the depth
                // range is kept.
                Viewport m = Viewport;
                m.X = 0;
                m.Y = 0;
                m.Width = mDevice.PresentationParameters.BackBufferWidth;
                m.Height = mDevice.PresentationParameters.BackBufferHeight;
                return m;
            }
        }

        public bool ValidViewport(Viewport viewport)
        {
            // Must fit inside the back buffer. With a width of 800, X=700 plus Width=200 reaches
            // 900 and fails.
            if (viewport.X < 0 || viewport.Y < 0 ||
                viewport.X + viewport.Width > mDevice.PresentationParameters.BackBufferWidth ||
                viewport.Y + viewport.Height > mDevice.PresentationParameters.BackBufferHeight)
                return false;
            return true;
        }

        public void ResetViewport()
        {
            Viewport = MaxViewport;
        }

        ////////////////////////////////////////
        //Constructors

        public Renderer(ContentManager Content, GraphicsDevice device)
        {
            String path = "Graphics\\Shaders\\";
            mEffect = Content.Load<Effect>(path + @"defaultEffect");
            mDevice = device;
            // Parameters are fetched only for a custom effect. Draw tests the same condition, so
            // they are never read when null.
            if (!(mEffect is BasicEffect))
            {
                mParamWorldMatrix = mEffect.Parameters["World"];
                mParamProjectionMatrix = mEffect.Parameters["Projection"];
                mParamLayerValue = mEffect.Parameters["Layer"];
                mParamTexture = mEffect.Parameters["xTexture"];
            }

            // Built once and switched by SetRenderMode.
            normalVD = new VertexDeclaration(device, VertexPositionColor.VertexElements);
            texturedVD = new VertexDeclaration(device, VertexPositionColorTexture.VertexElements);

            // Reset reads the device viewport, so it must follow the assignment of mDevice.
            Reset();

            PresentationParameters p = device.PresentationParameters;
            // Sized to the back buffer at construction and never recreated here.
            this.renderTarget = new RenderTarget2D(device, p.BackBufferWidth, p.BackBufferHeight, 1, device.DisplayMode.Format);
        }

        public void ResetWorldMatrix()
        {
            WorldMatrix = Matrix.Identity;
        }

        public void ResetProjectionMatrix()
        {
            // Maps (0,0) to the top-left and (1,1) to the bottom-right, with y growing downward.
            ProjectionMatrix = Matrix.CreateOrthographicOffCenter(0, 1.0f, 1.0f, 0, 0, 1);
        }

        /// <summary>
        ///	Setup some renderstates.
        ///	(culmode, depthbuffer, alpha blending, rendering fillmode)
        /// </summary>
        private void SetupRenderState()
        {
            /// General Rendering
            mDevice.RenderState.CullMode = CullMode.None;

            /// Depth Buffer state
            mDevice.RenderState.DepthBufferEnable = false;
            // Has no effect while the depth buffer is disabled.
            mDevice.RenderState.DepthBufferFunction = CompareFunction.GreaterEqual;

            /// Alpha blending state
            mDevice.RenderState.BlendFunction = BlendFunction.Add;
            mDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            mDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            /// Alpha testing state
            mDevice.RenderState.AlphaFunction = CompareFunction.Greater;

            /// Separated alpha blending
            mDevice.RenderState.AlphaBlendEnable = true;
            // With ReferenceAlpha 0 and Greater, only fully transparent pixels are discarded.
            mDevice.RenderState.AlphaTestEnable = true;
            mDevice.RenderState.AlphaBlendOperation = BlendFunction.Add;
            mDevice.RenderState.AlphaFunction = CompareFunction.Greater;
            mDevice.RenderState.AlphaSourceBlend = Blend.One;
            mDevice.RenderState.AlphaDestinationBlend = Blend.Zero;
            // With separate alpha off, the Alpha* blend settings above are not used.
            mDevice.RenderState.SeparateAlphaBlendEnabled = false;
            mDevice.RenderState.FillMode = FillMode.Solid;
            mDevice.RenderState.ReferenceAlpha = 0;
        }

        /// <summary>
        /// Must be called before Draw so the technique matches the vertex format. Unknown modes
        /// throw.
        /// </summary>
        public void SetRenderMode(Framework.Graphics.eRenderMode mode)
        {
            switch (mode)
            {
                case Framework.Graphics.eRenderMode.Standard:
                    mEffect.CurrentTechnique = (mEffect.Techniques["Normal"]);
                    mDevice.VertexDeclaration = normalVD;
                    break;
                case Framework.Graphics.eRenderMode.Textured:
                    mEffect.CurrentTechnique = (mEffect.Techniques["Textured"]);
                    mDevice.VertexDeclaration = texturedVD;
                    break;
                default:
                    throw new System.Exception();
            }
        }

        /// <summary>
        /// Resets the state of the Renderer by setting all renderstates,
        /// projection, world, alpha and texture states to default.
        /// </summary>
        private void Reset()
        {
            SetupRenderState();
            ResetViewport();
            ResetWorldMatrix();
            ResetProjectionMatrix();
            Layer = 0;
            Alpha = 1.0f;
        }

        /// <summary>
        ///	Sets the render target as the active render target.
        ///	Only neccesary when using a render target for post processing.
        /// </summary>
        public void EnableRenderTarget()
        {
            mDevice.SetRenderTarget(0, renderTarget);
        }

        public Texture2D GetRender()
        {
            return renderTarget.GetTexture();
        }

        /// <summary>
        ///	Reconnects render device with default backbuffer.
        ///	Only neccesary when using a render target for post processing.
        /// </summary>
        public void DisableRenderTarget()
        {
            // The cast selects the RenderTarget2D overload for the null argument.
            mDevice.SetRenderTarget(0, (RenderTarget2D)null);
        }

        /// <summary>
        /// Prepare the renderer to start drawing things
        /// </summary>
        public void Begin()
        {
            // Begin resets world, projection, layer and alpha, so values set before it are lost.
            // Texture is kept.
            Reset();
            mEffect.Begin();
        }

        /// <summary>
        /// Draw a renderable thing, given a rendering-function.
        /// This function itself doesn't call effect.Begin() nor effect.End().
        /// </summary>
        public void Draw(Framework.Graphics.DrawDelegate drawFunc)
        {
            // Parameters upload on every Draw, so matrix or layer changes between draws take
            // effect.
            if (!(mEffect is BasicEffect))
            {
                mParamWorldMatrix.SetValue(WorldMatrix);
                mParamProjectionMatrix.SetValue(ProjectionMatrix);
                mParamLayerValue.SetValue(Layer);
                mParamTexture.SetValue(texture);
            }

            // drawFunc runs once per pass and must tolerate repeated calls.
            foreach (EffectPass currentPass in mEffect.CurrentTechnique.Passes)
            {
                currentPass.Begin();
                drawFunc(mDevice);
                currentPass.End();
            }
        }

        /// <summary>
        /// Closing part; Everything drawn after this wouldn't appear on the screen
        /// </summary>
        public void End()
        {
            // Pairs with mEffect.Begin in Begin.
            mEffect.End();
        }
    }
}
