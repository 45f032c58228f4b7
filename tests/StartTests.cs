using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Gravity.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheGameOpensFullScreenOnTheControllerMapWithEveryAssetLoadedAndEscapeEndsIt()
        {
            Form window = null;
            GameRun.Play(run => Start(run, w => window = w));

            Assert.True(window.IsDisposed);
        }

        IEnumerable<Func<bool>> Start(GameRun run, Action<Form> seen)
        {
            yield return () => MainGame.Instance.CurrentMode is ControllerMapMode;

            seen(run.Window);
            Assert.Equal(Screen.PrimaryScreen.Bounds.Size, run.Window.ClientSize);
            foreach (var type in new[] { typeof(Textures), typeof(Musics), typeof(Sound) })
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                    Assert.True(field.GetValue(null) != null, type.Name + "." + field.Name + " is not loaded");
            Assert.NotNull(MainGame._Renderer);

            run.Press(Keys.Escape);
        }
    }
}
