/*
 * Top-level window that owns the game world and a pause-menu pane. OpenMainMenu pauses the world
 * and shows the pane, and Resume does the reverse. Both rely on InstallChildren having created
 * these objects. Draw wraps the whole tree in one textured Begin/End pair.
 */
namespace Gravity {
    using Framework.Graphics;
    using Framework.Structures;
    using Framework.Widgets;


    public class WindowPrime : Window {
        TexturePane mMainMenu;

        public GameWorld GameWorld;

        public WindowPrime() {
        }

        public WindowPrime(BoundingRect bounds)
            : base(bounds) {
        }


        public void OpenMainMenu() {
            GameWorld.Paused = true;
            mMainMenu.Maximize();
        }


        public void Resume() {
            GameWorld.Paused = false;
            mMainMenu.Minimize();
        }


        protected override void InstallChildren() {
            base.InstallChildren();

            // The same instance is exposed as Window.World through mWorld.
            mWorld = GameWorld = new GameWorld();
            AddObject(mWorld);

            // The pane covers the central fifth of the window on each axis and starts hidden.
            mMainMenu = new TexturePane(new BoundingRect(new Microsoft.Xna.Framework.Vector2(0.4f, 0.4f), new Microsoft.Xna.Framework.Vector2(0.6f, 0.6f)), Textures.PauseButton);
            mMainMenu.Minimize();
            AddObject(mMainMenu);
        }

        public override void Draw(IRender renderContext) {
            renderContext.SetRenderMode(eRenderMode.Textured);

            renderContext.Begin();
            base.Draw(renderContext);
            renderContext.End();
        }
    };
}
