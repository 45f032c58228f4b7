/*
 * Movable sub-window that draws its children inside its own viewport. Each Draw maps the window's
 * bounds through the world matrix into pixels. It measures the gaps to the render context's
 * maximum viewport and stores them in world units. If the viewport is invalid it pushes the window
 * back inside instead of drawing. Update uses the stored gaps from the most recent Draw to clamp
 * handlebar drags, so the clamp lags one frame behind. Minimizing hides the window from focus,
 * update and drawing.
 */
namespace Framework.Widgets {
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Framework.Structures;
    using Framework.Graphics;


    public abstract class Window : Widget {
        protected Handlebar mHandlebar;
        protected World mWorld;
        protected Viewport mViewport;
        /// <summary>
        /// These are world-unit distances the window can still move toward the minimum (left/top)
        /// and maximum (right/bottom) edges of the maximum viewport. A negative value means the
        /// window already sticks out on that side.
        /// </summary>
        Vector2 mViewportMinDelta;
        Vector2 mViewportMaxDelta;
        public bool Minimized;

        public override float Layer {
            get { return Minimized ? Layers.Hidden : Layers.Next; }
        }

        public string Name {
            get { return mHandlebar.Name; }
            set { mHandlebar.Name = value; }
        }

        public World World {
            get { return mWorld; }
        }

        /// <summary>
        /// Both constructors start from a 1x1 viewport at the origin.
        /// </summary>
        void _Window() {
            mViewport.X = 0;
            mViewport.Y = 0;
            mViewport.Width = 1;
            mViewport.Height = 1;
        }


        public Window() {
            _Window();
        }


        public Window(BoundingRect bounds)
            : base(bounds) {
            _Window();
        }


        protected override void InstallChildren() {
            base.InstallChildren();
        }


        protected override void Initialize() {
            base.Initialize();
        }


        public virtual void Minimize() {
            Minimized = true;
        }


        public virtual void Maximize() {
            Minimized = false;
        }


        protected override void _Draw(GraphicsDevice device) {
        }


        public override bool HasFocus(Vector2 vCursorPosition, FocusList vFocusObjects) {
            if (Minimized)
                return false;

            // The cursor is handed to the handlebar before focus is resolved, so its Focus can
            // compute drag offsets.
            if (mHandlebar != null)
                mHandlebar.mCursorPosition = vCursorPosition;

            return base.HasFocus(vCursorPosition, vFocusObjects);
        }


        public override void Update(float dt) {
            if (Minimized)
                return;

            base.Update(dt);

            // Each axis is clamped to the remaining gap. For example, a request of X = -0.05 with
            // mViewportMinDelta.X = 0.03 becomes -0.03.
            if (mHandlebar != null && mHandlebar.DisplacementRequest != Vector2.Zero) {
                if (mHandlebar.DisplacementRequest.X < 0.0f) {
                    if (-mHandlebar.DisplacementRequest.X > mViewportMinDelta.X)
                        mHandlebar.DisplacementRequest.X = -mViewportMinDelta.X;
                } else {
                    if (mHandlebar.DisplacementRequest.X > mViewportMaxDelta.X)
                        mHandlebar.DisplacementRequest.X = mViewportMaxDelta.X;
                }


                if (mHandlebar.DisplacementRequest.Y < 0.0f) {
                    if (-mHandlebar.DisplacementRequest.Y > mViewportMinDelta.Y)
                        mHandlebar.DisplacementRequest.Y = -mViewportMinDelta.Y;
                } else {
                    if (mHandlebar.DisplacementRequest.Y > mViewportMaxDelta.Y)
                        mHandlebar.DisplacementRequest.Y = mViewportMaxDelta.Y;
                }

                Position += mHandlebar.DisplacementRequest;
                // Clearing the request makes each drag offset apply only once.
                mHandlebar.DisplacementRequest = Vector2.Zero;
            }
        }


        public override void Draw(IRender renderContext) {
            if (Minimized)
                return;

            // The saved matrix and viewport are restored after the children are drawn, so siblings
            // draw in the parent's context.
            Matrix saveWorldMatrix = renderContext.WorldMatrix;
            Matrix worldMatrix = Transform * renderContext.WorldMatrix;

            //Viewport provided by the calling context (eg. client window size)
            Viewport saveViewport = renderContext.Viewport;

            //Viewport for the drawing context of this window
            Viewport localViewport = saveViewport;
            // The corners are in normalized units and are scaled by the parent viewport's pixel
            // size. For example, in an 800x600 viewport, min (0.25,0.1) and max (0.75,0.6) give
            // X=200, Y=60, Width=400, Height=300.
            Vector2 src_localViewport_Min = Vector2.Transform(Bounds.Min, worldMatrix);
            Vector2 src_localViewport_Max = Vector2.Transform(Bounds.Max, worldMatrix);

            localViewport.X += (int)(src_localViewport_Min.X * localViewport.Width);
            localViewport.Y += (int)(src_localViewport_Min.Y * localViewport.Height);
            localViewport.Width = (int)((src_localViewport_Max.X - src_localViewport_Min.X) * localViewport.Width);
            localViewport.Height = (int)((src_localViewport_Max.Y - src_localViewport_Min.Y) * localViewport.Height);


            //Maximum allowed viewport
            Viewport maxViewport = renderContext.MaxViewport;

            //Distances in pixel between the origins of the local drawing context
            //and the maximum allowed drawing context.
            Vector2 pixelDist_localViewport_Min = new Vector2(
                localViewport.X - maxViewport.X,
                localViewport.Y - maxViewport.Y);
            // A positive value means space remains before the maximum viewport's far edge; a
            // negative value means overflow.
            Vector2 pixelDist_localViewport_Max = new Vector2(
                (maxViewport.X + maxViewport.Width) - (localViewport.X + localViewport.Width),
                (maxViewport.Y + maxViewport.Height) - (localViewport.Y + localViewport.Height));


            //World matrix computations to convert pixel distances to world-units distances
            Matrix invWorldMatrix = Matrix.Invert(worldMatrix);

            float worldWidth = Bounds.Max.X - Bounds.Min.X;
            float worldHeight = Bounds.Max.Y - Bounds.Min.Y;

            // Pixel gaps become fractions of the local viewport, then world units through the
            // bounds size. For example, a 100 px gap with a 400 px width and a world width of 0.5
            // gives 0.125.
            Vector2 rel_localViewport_Min = new Vector2(pixelDist_localViewport_Min.X / localViewport.Width, pixelDist_localViewport_Min.Y / localViewport.Height);
            Vector2 rel_localViewport_Max = new Vector2(pixelDist_localViewport_Max.X / localViewport.Width, pixelDist_localViewport_Max.Y / localViewport.Height);


            Vector2 displacementAuth_localViewport_Min = new Vector2(rel_localViewport_Min.X * worldWidth, rel_localViewport_Min.Y * worldHeight);
            Vector2 displacementAuth_localViewport_Max = new Vector2(rel_localViewport_Max.X * worldWidth, rel_localViewport_Max.Y * worldHeight);

            mViewportMinDelta = displacementAuth_localViewport_Min;
            mViewportMaxDelta = displacementAuth_localViewport_Max;


            // Out-of-range windows are displaced and skip drawing this frame. The max-side checks
            // run second, so they win when both sides of an axis overflow. For example,
            // mViewportMinDelta.X = -0.04 moves the window right by 0.04.
            if (renderContext.ValidViewport(localViewport) == false) {
                Vector2 vDisplace = Vector2.Zero;

                if (mViewportMinDelta.X < 0.0f)
                    vDisplace.X = -mViewportMinDelta.X;
                if (mViewportMinDelta.Y < 0.0f)
                    vDisplace.Y = -mViewportMinDelta.Y;

                if (mViewportMaxDelta.X < 0.0f)
                    vDisplace.X = mViewportMaxDelta.X;
                if (mViewportMaxDelta.Y < 0.0f)
                    vDisplace.Y = mViewportMaxDelta.Y;

                Position += vDisplace;
            } else {
                renderContext.Viewport = localViewport;

                Matrix saveTransform = Transform;

                //scale the matrix side by side
                Matrix mtxScale = Utils.CreateScaleMatrix((float)saveViewport.Width / localViewport.Width);
                Matrix mtxScale2 = Utils.CreateScaleMatrix(Bounds.Max.X - Bounds.Min.X);
                Transform = mtxScale * mtxScale2 * Transform;


                Matrix localWorldMatrix = renderContext.WorldMatrix;
                // The translation is removed because the viewport offset already places the
                // window; rotation and scale are kept.
                localWorldMatrix.Translation = Vector3.Zero;

                renderContext.WorldMatrix = localWorldMatrix;

                base.Draw(renderContext);

                Transform = saveTransform;
                renderContext.WorldMatrix = saveWorldMatrix;

                renderContext.Viewport = saveViewport;
            }
        }
    };

}
