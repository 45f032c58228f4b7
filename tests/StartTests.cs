/*
 * Tests how the game starts. It opens full screen on the controller map with every asset loaded,
 * and a windowed game's viewport matches its configured size. A world's camera and focus are
 * checked directly, without running the game. The Config changes a test makes are undone in a
 * finally block, because every test shares those static settings.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Framework.Structures;
using Framework.Widgets;
using Microsoft.Xna.Framework;
using Xunit;

namespace Gravity.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameOpensFullScreenOnTheControllerMapWithEveryAssetLoadedAndEscapeEndsIt()
        {
            Form window = null;
            // The script hands the window out through the callback, since it runs inside Play.
            // After Play returns, a disposed window shows that Escape closed it.
            GameRun.Play(run => Start(run, w => window = w));

            Assert.True(window.IsDisposed);
        }

        IEnumerable<Func<bool>> Start(GameRun run, Action<Form> seen)
        {
            yield return () => MainGame.Instance.CurrentMode is ControllerMapMode;

            seen(run.Window);
            // Full screen means the client area equals the primary screen's bounds.
            Assert.Equal(Screen.PrimaryScreen.Bounds.Size, run.Window.ClientSize);
            // Every public static field of Textures, Musics and Sound must be non-null, so an
            // asset that failed to load is named in the message.
            foreach (var type in new[] { typeof(Textures), typeof(Musics), typeof(Sound) })
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                    Assert.True(field.GetValue(null) != null, type.Name + "." + field.Name + " is not loaded");
            Assert.NotNull(MainGame._Renderer);

            run.Press(Keys.Escape);
        }

        [Fact]
        public void AWindowedGameDrawsIntoItsBackBufferNotTheWholeDisplay()
        {
            try
            {
                Config.ScreenWidth = 400;
                Config.ScreenHeight = 300;
                Config.FullScreen = false;
                GameRun.Play(Windowed);
            }
            finally
            {
                // Puts back the sizes and the full-screen flag that the other tests run with.
                Config.ScreenWidth = Config.ScreenHeight = 0;
                Config.FullScreen = true;
            }
        }

        IEnumerable<Func<bool>> Windowed(GameRun run)
        {
            yield return () => MainGame.Instance.CurrentMode is ControllerMapMode;
            // Waits 0.1 s after the controller map appears before the viewport is read.
            yield return GameRun.After(0.1);
            var viewport = MainGame.Instance.GraphicsDevice.Viewport;
            Assert.Equal(new[] { 400, 300 }, new[] { viewport.Width, viewport.Height });
            run.Press(Keys.Escape);
        }

        [Fact]
        public void AWorldsCameraViewsFromItsPositionAndTheWorldHasFocusOverAllItsBounds()
        {
            var world = new World { Bounds = new BoundingRect(Vector2.Zero, new Vector2(2, 2)) };
            world.Camera.Position = new Vector2(3, 4);

            // A camera at (3, 4) must map that point to the origin of its view.
            Assert.Equal(Vector2.Zero, Vector2.Transform(new Vector2(3, 4), world.Camera.ViewMatrix));
            // The point (1.5, 1.5) lies within the 2 by 2 bounds that start at the origin.
            Assert.True(world.HasFocus(new Vector2(1.5f, 1.5f), new FocusList()));
        }
    }
}
