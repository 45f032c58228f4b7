/*
 * Game world that forwards each update, unless paused, to the current game mode using the input
 * and time set by SetInput and SetTime, and always draws that mode. Callers need to set both
 * before Update, because the mode receives whatever values were stored last.
 */
namespace Gravity {
    using Framework.Graphics;
    using Framework.Widgets;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;


    public class GameWorld : World {
        public GameMode CurrentMode;

        Input currentInput;
        GameTime currentTime;

        public bool Paused;


        public GameWorld() {
        }


        public void SetTime(GameTime time) {
            currentTime = time;
        }


        public void SetInput(Input i) {
            currentInput = i;
        }


        public override void Update(float dt) {
            base.Update(dt);

            // The base world update still runs while paused; only the mode's own update is
            // skipped.
            if (CurrentMode != null && !Paused)
                CurrentMode.Update(currentInput, currentTime);
        }


        public override void Draw(IRender renderContext) {
            base.Draw(renderContext);
            // Drawing ignores Paused, so a frozen mode stays on screen.
            if (CurrentMode != null)
                CurrentMode.Draw(renderContext);
        }
    };
}
