/*
 * The player's body: a ParticleBase whose Update burns fuel, bleeds fuel above 1 into an overdrive
 * boost, turns thrust into velocity, spawns and ages exhaust wisps, and drives the thruster,
 * heartbeat and low-fuel sound cues. Collide picks, by partner type, between absorbing the partner
 * (AbsorbDense or AbsorbSparse add its mass, area, momentum and fuel, then remove it from the
 * universe), bouncing, dying or heating up. Draw reads the fuel, heartbeat, glow and heat state
 * left by Update to scale and tint the child fragments, then draws them and the wisps. Heat above
 * 1 leads to Explode, and fuel at or below 0 leads to Death. Destroy stops every held cue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Framework.Widgets;
using Framework.Graphics;
using Framework.Structures;

namespace Gravity
{
    public class Playertoid : ParticleBase
    {
        /// <summary>
        /// Exhaust puff moved by its own inertial frame; Heat drives Color through HeatColor. Being
        /// a struct, it is changed on a copy and written back into the list.
        /// </summary>
        private struct EngineWisp
        {
            public Framework.Widgets.TexturedQuad Visual;
            public InertialFrame Frame;
            public float Theta;
            public Vector4 Color;
            public Texture2D Texture;
            public float Heat;
            public float Size;
        }

        /// <summary>
        /// Base scale shared by the heart and heart-glow fragments, in the constructor and in Draw.
        /// </summary>
        private const float kHeartSizeMultiplier = 1f;

        /// <summary>
        /// Set by SetThrust; Update adds dt * ThrusterStrength * overdrive bonus * Size * thrust to
        /// velocity, uses it for wisp speed, and zeroes it once dead.
        /// </summary>
        public Vector2 thrust;
        TexturedQuad playerVisual;
        /// <summary>
        /// Angle pointing opposite the thrust (atan2 plus pi); it rotates the glow fragment and,
        /// offset by a quarter turn, each new wisp.
        /// </summary>
        private float glowTheta;
        /// <summary>
        /// Smoothed glow tint that eases toward HeatColor(fuel) while thrusting and toward zero
        /// otherwise.
        /// </summary>
        private Vector4 glowColor;
        /// <summary>
        /// Heat gained from overlapping stars; it radiates away linearly, is clamped at 0, is
        /// diluted by absorbed mass and triggers Explode above 1.
        /// </summary>
        private float hotness;
        /// <summary>
        /// Natural log of the absolute scale; each absorb adds ln(newSize / oldSize), so growth is
        /// tracked multiplicatively, and debug mode shows it in base 10.
        /// </summary>
        private float logabsolutescale;
        /// <summary>
        /// Starts at 1; the part above 1 bleeds into overdrive, a constant rate is burned, at or
        /// below 0.2 the low-fuel beep plays, and at or below 0 Death is called.
        /// </summary>
        private float fuel;

        // To make a heartbeat effect
        private float heartbeatScale;
        /// <summary>
        /// Phase advanced at 100 * fuel per second; an upward crossing of sin = 0.6 plays one
        /// heartbeat.
        /// </summary>
        private float heartbeatTime;
        /// <summary>
        /// Alpha of the heart-glow fragment, kept within 0 to 0.5.
        /// </summary>
        private float heartGlow;
        /// <summary>
        /// Set to 5 on each absorb and drained into heartGlow exponentially.
        /// </summary>
        private float heartGlowReserves;
        /// <summary>
        /// Chases fuel at rate 10 per second and feeds the thruster cues' Fuel and EngineDrive
        /// variables.
        /// </summary>
        private float fuelDelay; // To make the thruster lag

        /// <summary>
        /// Set once by Death; blocks absorbs, thrust and Propel afterwards.
        /// </summary>
        private bool dead;
        /// <summary>
        /// Set by SetWinState; Death then neither kills nor drains fuel, and the thrust, heartbeat
        /// and low-fuel sounds are not started.
        /// </summary>
        private bool indestructible;
        /// <summary>
        /// Set by Explode so Draw renders with alpha 0.
        /// </summary>
        private bool invisible;

        /// <summary>
        /// Child fragments added in the constructor; Draw retints and rescales the heart, glow and
        /// heat ones before drawing the children.
        /// </summary>
        private Fragment chassisBase;
        private Fragment chassisTop;
        private Fragment heatFrag;
        private Fragment fuelFrag;
        private Fragment heartGlowFrag;
        private Fragment glowFrag;

        /// <summary>
        /// Low-fuel cue, created when fuel is 0.2 or below and recreated after it stops.
        /// </summary>
        private Cue fuelLowBeep;

        /// <summary>
        /// The overdrive cue is created on the first Update and kept until Destroy; Main and Putter
        /// exist only while thrust is nonzero.
        /// </summary>
        private Cue thrusterFXMain;
        private Cue thrusterFXOverdrive;
        private Cue thrusterFXPutter;

        /// <summary>
        /// Ordered oldest first, so Update removes expired wisps from the front.
        /// </summary>
        private List<EngineWisp> wisps;

        /// <summary>
        /// Starts with full fuel, no heat, glow or heartbeat offset; both chassis fragments get
        /// random angles, and the heart fragments share kHeartSizeMultiplier.
        /// </summary>
        public Playertoid(float mass, float size, float absolutescale,
            Vector2 position, Vector2 velocity)
        {
            ParticleBaseInit( new InertialFrame(position, velocity), mass, size );
            playerVisual = new TexturedQuad(-Vector2.One, Vector2.One);
            wisps = new List<EngineWisp>();
            hotness = 0;
            ResetFlag(ObjectFlags.NoInternalDraw);
            glowTheta = 0;
            dead = false;
            mChildren = new List<Framework.Widgets.Object>();
            chassisBase = Fragment.New(
                Techniques.PlayertoidBaseParticles.Acquire(), Color.White, GameState.RandRange(0,MathHelper.TwoPi),
                1.1f);
            AddObject(chassisBase);
            chassisTop = Fragment.New(
                Techniques.PlayertoidChassisParticles.Acquire(), Color.White, GameState.RandRange(0, MathHelper.TwoPi),
                -1.1f);
            AddObject(chassisTop);
            fuelFrag = Fragment.New(
                Techniques.PlayertoidHeartParticles.Acquire(), Color.White, 0f, 0f);
            fuelFrag.Scale = kHeartSizeMultiplier;
            AddObject(fuelFrag);
            heartGlowFrag = Fragment.New(
                Techniques.PlayertoidHeartGlowParticles.Acquire(), new Color(1f,1f,1f,0f), 0f, 0f);
            heartGlowFrag.Scale = kHeartSizeMultiplier;
            AddObject(heartGlowFrag);
            glowFrag = Fragment.New(
                Techniques.PlayertoidGlowParticles.Acquire(), Color.White, 0, 0);
            glowFrag.Scale = 1.28f;
            AddObject(glowFrag);
            heatFrag = Fragment.New(
                Techniques.PlayertoidHeatParticles.Acquire(), Color.White, 0, 0);
            heatFrag.Scale = 1.2f;
            AddObject(heatFrag);
            fuel = 1f;
            fuelDelay = 1f;
            heartGlow = 0f;
            heartGlowReserves = 0f;
            // For example, an absolutescale of 100 gives about 4.605, shown in debug as 2.
            logabsolutescale = (float)Math.Log(absolutescale);
            fuelLowBeep = null;

            thrusterFXMain = null;
            thrusterFXOverdrive = null;
            thrusterFXPutter = null;

            heartbeatScale = 1.0f;
            heartbeatTime = 0.0f;
            indestructible = false;
            invisible = false;
        }

        /// <summary>
        /// Makes Death harmless and stops thrust; with thrust zero, the next Update stops the main
        /// and putter cues.
        /// </summary>
        public void SetWinState()
        {
            indestructible = true;
            SetThrust(Vector2.Zero);
        }

        protected override void _Draw(GraphicsDevice device)
        {
            playerVisual.Draw(device);
        }

        /// <summary>
        /// Children are drawn from Draw instead, through base.DrawChildren, after the world matrix
        /// is set to the player's scale and position.
        /// </summary>
        public override void DrawChildren(IRender renderContext)
        {
            // Disable normal children drawing.
        }

        /// <summary>
        /// Runs the base teardown, then stops each held cue at once and nulls it, so a second call
        /// touches no audio.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            if (thrusterFXMain != null)
            {
                thrusterFXMain.Stop(AudioStopOptions.Immediate);
                thrusterFXMain = null;
            }
            if (thrusterFXOverdrive != null)
            {
                thrusterFXOverdrive.Stop(AudioStopOptions.Immediate);
                thrusterFXOverdrive = null;
            }
            if (thrusterFXPutter != null)
            {
                thrusterFXPutter.Stop(AudioStopOptions.Immediate);
                thrusterFXPutter = null;
            }
            if (fuelLowBeep != null)
            {
                fuelLowBeep.Stop(AudioStopOptions.Immediate);
                fuelLowBeep = null;
            }
        }

        /// <summary>
        /// The caller's world matrix and alpha are saved and restored at the end, so later draws
        /// are unaffected.
        /// </summary>
        public override void Draw(IRender renderContext)
        {
            Matrix storedMatrix = renderContext.WorldMatrix;
            float oldAlpha = renderContext.Alpha;
            if (invisible)
                renderContext.Alpha = 0f;
            // Draw core.
            fuelFrag.Scale = kHeartSizeMultiplier * (float)Math.Max(0.85f, Math.Sqrt(Math.Min(2, fuel)))*heartbeatScale;
            // Heart brightness equals fuel, saturating above 1. Its scale, set just above, is
            // max(0.85, sqrt(min(2, fuel))) * heartbeatScale: fuel 0.25 hits the 0.85 floor, and
            // fuel 4 caps at about 1.41.
            fuelFrag.Color = new Color(new Vector4(Vector3.One * fuel,1));
            heartGlowFrag.Scale = fuelFrag.Scale;
            heartGlowFrag.Color = new Color(1f, 1, 1, heartGlow);
            // Red heat overlay whose alpha is 0.7 * hotness.
            heatFrag.Color = new Color(1f, 0.1f, 0f, hotness * 0.7f);
            // Children are drawn in unit space, scaled by visualSize and moved to Position, then
            // composed with the caller's matrix.
            renderContext.WorldMatrix =
                Matrix.CreateScale(visualSize) *
                Matrix.CreateTranslation(new Vector3(Position, 0)) * 
                storedMatrix;
            base.Draw(renderContext);
            base.DrawChildren(renderContext);
            // Wisps ignore the player transform: each quad is scaled to half the wisp's size,
            // rotated by Theta and placed at its own frame position on top of the caller's matrix.
            foreach (EngineWisp wisp in wisps)
            {
                EngineWisp localWisp = wisp;
                renderContext.Texture = localWisp.Texture;
                localWisp.Visual.Color = new Color(localWisp.Color);
                localWisp.Visual.Position = Vector2.Zero;
                renderContext.WorldMatrix =
                    Matrix.CreateScale(0.5f * localWisp.Size) *
                    Matrix.CreateRotationZ(localWisp.Theta) *
                    Matrix.CreateTranslation(new Vector3(localWisp.Frame.Position, 0)) *
                    storedMatrix;
                renderContext.Draw(localWisp.Visual.Draw);
            }
            renderContext.Alpha = oldAlpha;
            renderContext.WorldMatrix = storedMatrix;
        }


        /// <summary>
        /// Only ParticleBase partners are handled. Containment tests like dist + other radius &lt;
        /// own radius mean the partner lies wholly inside the player.
        /// </summary>
        public override void Collide(IParticle other1, float dt)
        {
            float dist = (Position - other1.Position).Length();
            if (!(other1 is ParticleBase))
                return; // Sorry.
            ParticleBase other = (ParticleBase)other1;
            // For a cloud wholly inside a living player, the area densities mass / (pi r^2) are
            // compared. For example, a player of mass 10 and size 1 has about 3.18 and a cloud of
            // mass 1 and size 1 has about 0.318, so AbsorbSparse runs; a denser cloud goes to
            // AbsorbDense.
            if (other is CloudParticle && !dead && dist + other.MaxSize < Size)
            {
                float units = mass / ((float)Math.PI * size * size);
                float otherUnits = other.Mass / ((float)Math.PI * other.Size * other.Size);

                if (units > otherUnits)
                    // the other particle is smaller than us
                    AbsorbSparse((CloudParticle)other);
                else // the other particle spreads itself out
                    AbsorbDense((CloudParticle)other);
            }
            // For a rock, the first matching case wins: rock inside the player means absorb,
            // player inside the rock means death, and overlapping the rock's radius plus a core
            // fraction of the player means bounce. The bounce happens even when dead.
            if (other is RockParticle)
            {
                if (dist + other.MaxSize < Size && !dead)
                {
                    AbsorbDense(other);
                }
                else if (dist + Size < other.Size && !dead)
                {
                    Death(true);
                }
                else if (dist < other.Size + Tweak.PlayerCoreSize * Size)
                    ParticleBase.BounceCollide(Tweak.PlayerElasticityCoefficient, this, other);
            }
            if (other is SolarGasParticle && !dead && dist + other.MaxSize < size)
            {
                AbsorbSparse(other);
            }
            // A star wholly inside is absorbed and ends the call; otherwise heat grows by the
            // overlap area over the player's disc area pi * size^2, so full cover gives burnprop
            // 1.
            if (other is StarParticle)
            {
                if (dist + other.MaxSize < size && !dead)
                {
                    AbsorbDense(other);
                    return;
                }
                float burnprop = Framework.Utils.CircleIntersectionArea(size, other.Size, dist) / ((float)Math.PI * size * size);
                hotness += Tweak.PlayerHeatAccumulation * burnprop * dt;

            }
        }

        /// <summary>
        /// Only the first call while mortal plays the sound, sets dead and wraps the current mode
        /// in GameOverMode; later calls only zero fuel again. Hotness is always cleared, which
        /// keeps Update from calling Explode on every following frame.
        /// </summary>
        public void Death(bool playSound)
        {
            if (!indestructible)
            {
                if (!dead)
                {
                    if (playSound)
                        Sound.soundBank.PlayCue("Death");
                    dead = true;
                    MainGame.Instance.CurrentMode = new GameOverMode(MainGame.Instance.CurrentMode);
                }
                fuel = 0;
            }
            hotness = 0;
        }

        /// <summary>
        /// Picks a cue by partner type, or returns null for any other type; every caller in Collide
        /// passes one of the four handled types.
        /// </summary>
        Cue GetAbsorbCue(IParticle p)
        {
            Cue c;
            if (p is RockParticle)
                c = Sound.soundBank.GetCue("AbsorbRock");
            else if (p is CloudParticle)
                c = Sound.soundBank.GetCue("AbsorbCloud");
            else if (p is SolarGasParticle)
                c = Sound.soundBank.GetCue("AbsorbGas");
            else if (p is StarParticle)
                c = Sound.soundBank.GetCue("AbsorbStar");
            else
                return null;
            // Area ratio of partner to player: for a partner of size 0.5 and a player of size 1 it
            // is 0.25.
            float sizeratio = (p.Size / Size) * (p.Size / Size);
            // The listener sits at the player looking down -Z with Y up, and the emitter at the
            // partner raised by half the player's size, so panning follows where the partner lies.
            AudioListener listener = new AudioListener();
            listener.Position = new Vector3(Position, 0);
            listener.Forward = new Vector3(0, 0, -1);
            listener.Up = new Vector3(0, 1, 0);
            AudioEmitter emitter = new AudioEmitter();
            emitter.Position = new Vector3(p.Position, 0.5f * size);
            c.Apply3D(listener, emitter);
            c.SetVariable("SizeRatio", sizeratio);
            return c;
        }

        /// <summary>
        /// Absorbs by adding areas. The fuel gain and cue use the pre-growth area ratio.
        /// </summary>
        private void AbsorbDense(ParticleBase other)
        {
            float sizeratio = (other.Size / Size) * (other.Size / Size);
            GetAbsorbCue(other).Play();
            fuel += Tweak.PlayerYoinkFuelGain * sizeratio;
            heartGlowReserves = 5f;
            // Momentum-weighted velocity, computed before mass changes: mass 3 at (1,0) plus mass
            // 1 at (-1,0) gives (0.5,0).
            frame.Velocity = (mass * Velocity + other.Mass * other.Velocity) / (mass + other.Mass);

            // Areas add: two bodies of size 1 give about 1.414, and the log scale gains about
            // 0.347.
            float np = (float)Math.Sqrt(size * size + other.Size * other.Size);
            logabsolutescale += (float)Math.Log(np / size);
            size = np;
            // Heat is diluted by the mass fraction, so this must run before mass is increased.
            hotness *= mass / (mass + other.Mass);
            mass += other.Mass;

            // Uses the grown Size: equal sizes of 1 give about 0.707 here, and the mimic's rate is
            // -6 / 0.707, about -8.49.
            float flameSize = other.Size / Size;
            InertialFrame impactframe = new InertialFrame(other.Position, Velocity);
            GameState.KnownUniverse.AddEffectParticle(
                EngineFire.New(impactframe, lastField.Translate(other.Position - Position), other.Size,
                flameSize, this, new Vector4(1, 0.1f, 0, 1)));

            GameState.KnownUniverse.AddEffectParticle(other.CreateMimic(-6.0f/flameSize));
            GameState.KnownUniverse.RemoveParticle(other);
        }

        /// <summary>
        /// Density here is mass / size^2; leaving out pi does not change the comparison. The fuel
        /// gain uses pre-growth sizes, while the cue, fetched last, sees the grown size.
        /// </summary>
        private void AbsorbSparse(ParticleBase other)
        {
            float units = mass / (size * size);
            float otherUnits = other.Mass / (other.Size * other.Size);
            frame.Velocity = (mass * Velocity + other.Mass * other.Velocity) /
                (mass + other.Mass);
            hotness *= mass / (mass + other.Mass);

            fuel += Tweak.PlayerYoinkFuelGain * (other.Size * other.Size / (Size * Size));
            heartGlowReserves = 5f;

            float np;
            // A denser partner adds its area. Otherwise the player keeps its own density: for
            // player mass 4 and size 1 (units 4) with a gas of mass 1 and size 2, mass becomes 5
            // and size sqrt(5 / 4), about 1.118, instead of sqrt(5), about 2.236.
            if (otherUnits > units)
            {
                // the other particle is smaller than us
                np = (float)Math.Sqrt(size * size + other.Size * other.Size);
                mass += other.Mass;
            } else // the other particle spreads itself out
            {
                mass += other.Mass;
                np = (float)Math.Sqrt(mass / units);
            }
            logabsolutescale += (float)(Math.Log(np / size));
            size = np;
            // Half the dense flame size, with a blue tint instead of red.
            float flameSize = 0.5f * (other.Size / Size);
            InertialFrame impactframe = new InertialFrame(other.Position, Velocity);
            GameState.KnownUniverse.AddEffectParticle(
                EngineFire.New(impactframe, lastField.Translate(other.Position - Position), other.Size,
                flameSize, this, new Vector4(0, 0.3f, 1, 0.7f)));
            GetAbsorbCue(other).Play();
            GameState.KnownUniverse.RemoveParticle(other);
        }

        /// <summary>
        /// The magnitude matters too: it scales both the acceleration and the wisp speed in Update.
        /// </summary>
        public void SetThrust(Vector2 dv)
        {
            thrust = dv;
        }

        /// <summary>
        /// Below 1 the color is blue with green 0.2h and alpha 0.1h, for example (0, 0.1, 1, 0.05)
        /// at 0.5. From 1 on, red and green ramp up, for example (0.5, 1.2, 1, 0.15) at 1.5. Alpha
        /// reaches 0 when heat reaches 0, which expires a wisp.
        /// </summary>
        private Vector4 HeatColor(float heat)
        {
            if (heat < 1f)
                return new Vector4(0, 0.2f * heat, 1, 0.1f * heat);
            return new Vector4(heat - 1, 2 * (heat - 1) + 0.2f, 1, 0.1f * heat);
        }

        public override void Update(float dt)
        {
            if(Tweak.DebugMode != 0)
                GameState.MonitorPanel.Monitor("log10 size", 
                    (logabsolutescale / (float)Math.Log(10)).ToString());
            // Heat falls linearly and is clamped at 0 further down.
            hotness -=  Tweak.PlayerHeatRadiation * dt;

            // Overdrive calculations
            float odr = 0;
            // Separate the added fuel
            if (fuel > 1f)
            {
                float excessFuel = fuel - 1;
                // A frame-rate independent bleed moves 1 - (1 - PlayerOverdrive)^dt of the excess
                // into odr. For example, with an excess of 1, PlayerOverdrive 0.5 and dt 1, odr is
                // 0.5 and fuel drops to 1.5.
                float diff = excessFuel * (1f - (float)Math.Pow(1f - Tweak.PlayerOverdrive, dt));
                odr = diff;
                fuel -= diff;
            }

            // fuel use
            fuel -= Tweak.PlayerFuelConsumptionRate * dt;

            if (hotness < 0) hotness = 0;
            if (dead)
                thrust = Vector2.Zero;

            
            // Each second moves 96% of the remaining reserves into heartGlow; the glow then falls
            // off at 10 per second and is clamped.
            float glowblip = heartGlowReserves * (1f - (float)Math.Pow(0.04f, dt));
            heartGlow += glowblip;
            heartGlowReserves -= glowblip;
            heartGlow -= 10f * dt; // Falloff.
            heartGlow = MathHelper.Clamp(heartGlow, 0f, 0.5f);
            // First-order lag: at dt 0.016 it closes 16% of the gap to fuel.
            fuelDelay += 10f * (fuel - fuelDelay) * dt;
            // Created once and played whether or not the player is thrusting.
            if (thrusterFXOverdrive == null)
            {
                thrusterFXOverdrive = Sound.Register(Sound.soundBank.GetCue("ThrustOverdrive"));
                thrusterFXOverdrive.Play();
            }
            thrusterFXOverdrive.SetVariable("Fuel",fuel);
            thrusterFXOverdrive.SetVariable("EngineDrive", fuelDelay);

            // Create wisp.
            Vector4 tempGlowColor = Vector4.Zero;
            // While thrusting, the main and putter cues start lazily unless indestructible, and
            // one wisp is spawned per Update.
            if (thrust.LengthSquared() > 0)
            {
                tempGlowColor = HeatColor(fuel);
                if (thrusterFXMain == null && !indestructible)
                {
                    thrusterFXMain = Sound.Register(Sound.soundBank.GetCue("Thrust"));
                    thrusterFXMain.Play();
                }

                if (thrusterFXPutter == null && !indestructible)
                {
                    thrusterFXPutter = Sound.Register(Sound.soundBank.GetCue("ThrustPutter"));
                    thrusterFXPutter.Play();
                }
                thrusterFXMain.SetVariable("Fuel", fuelDelay);
                thrusterFXPutter.SetVariable("Fuel", fuelDelay);

                // Unit thrust direction scaled to 0.75; orthogThrust is its perpendicular. Thrust
                // (1,0) gives glowTheta = 0 + pi.
                Vector2 scaledThrust = thrust;
                scaledThrust.Normalize();
                scaledThrust *= 0.75f;
                Vector2 orthogThrust = new Vector2(-scaledThrust.Y, scaledThrust.X);
                glowTheta = (float)Math.Atan2(scaledThrust.Y,scaledThrust.X)+(float)Math.PI;
                EngineWisp wisp = new EngineWisp();
                // A wisp starts at the current fuel as heat, with up to 0.1 random jitter per
                // color channel; the jitter is overwritten by the first aging pass below.
                wisp.Heat = fuel;
                wisp.Color = HeatColor(wisp.Heat) +
                    (0.1f * new Vector4(
                    GameState.RandRange(-1f, 1f),
                    GameState.RandRange(-1f, 1f),
                    GameState.RandRange(-1f, 1f), 0));
                wisp.Texture = Textures.EngineWisp;
                // Exhaust moves opposite the thrust, relative to the player: Size 1, thrust (1,0)
                // and odr 0 give (-10,0) on top of Velocity.
                Vector2 wispVel = -10f * (1 + odr) * Size * thrust;
                wisp.Frame.Velocity = Velocity + wispVel;
                // Spawned 0.75 Size behind the player along the thrust, with a random sideways
                // offset of up to 0.3 of that.
                wisp.Frame.Position = Position -
                    Size * scaledThrust + GameState.RandRange(-0.3f, 0.3f) * Size * orthogThrust;
                wisp.Theta = glowTheta + MathHelper.PiOver2;
                wisp.Visual = new Framework.Widgets.TexturedQuad(-Vector2.One, Vector2.One);
                wisp.Size = Size;
                wisps.Add(wisp);
            }
            else
            {
                // With no thrust, the main and putter cues stop immediately and are recreated on
                // the next thrust.
                if (thrusterFXMain != null)
                {
                    thrusterFXMain.Stop(AudioStopOptions.Immediate);
                    thrusterFXMain = null;
                }
                if (thrusterFXPutter != null)
                {
                    thrusterFXPutter.Stop(AudioStopOptions.Immediate);
                    thrusterFXPutter = null; 
                }
            }
            float overdriveBonus = 1 + Tweak.PlayerOverdriveBonus * odr;

            // Acceleration scales with Size and with 1 + PlayerOverdriveBonus * odr.
            frame.Velocity += dt * Tweak.ThrusterStrength * overdriveBonus * Size * thrust;

            // Each wisp follows the player's last field sampled at its offset, loses 16 heat per
            // second and is written back. A wisp spawned at fuel 1 fades out in 1/16 s.
            for(int i = 0; i < wisps.Count; i++)
            {
                EngineWisp wisp = wisps[i];
                Vector2 currentfield = lastField.AtOffset(wisp.Frame.Position - Position);
                wisp.Frame.Accelerate(dt, currentfield);
                wisp.Heat -= 16f * dt;
                wisp.Color = HeatColor(wisp.Heat);
                wisps[i] = wisp;
            }
            // Only leading wisps with alpha at or below 0 are removed, each freeing its quad; the
            // loop stops at the first one still visible.
            while (wisps.Count > 0 && wisps[0].Color.W <= 0)
            {
                EngineWisp wisp = wisps[0];
                wisps.RemoveAt(0);
                wisp.Visual.Destroy();
            }

            // Eases the glow toward its target so that after one second only 0.05% of the old
            // color remains; the glow alpha is then doubled.
            float glowStep = (float)Math.Pow(0.0005f, dt);
            glowColor = glowStep * glowColor + (1 - glowStep) * tempGlowColor;
            Vector4 glowHere = glowColor;
            glowHere.W *= 2f;
            glowFrag.Color = new Color(glowHere);
            glowFrag.Theta = glowTheta;
            
            base.Update(dt);
            // The beat scale 1 + e^(2 sin t) / 14 ranges from about 1.0097 to about 1.528.
            heartbeatTime += dt * 100f * fuel;
            heartbeatScale = 1+(float)Math.Pow(Math.E, 2 * Math.Sin(heartbeatTime)) / 14f;
            // Compares the phase before and after this step, so a beat fires once per upward
            // crossing of 0.6.
            if (Math.Sin(heartbeatTime - dt * 100f * fuel) <= 0.6f &&
                Math.Sin(heartbeatTime) > 0.6f && !indestructible)
            {
                Cue heartcue = Sound.Register(Sound.soundBank.GetCue("Heartbeat"));
                heartcue.SetVariable("Fuel", fuel);
                heartcue.Play();
            }
            // The beep is allowed to finish as authored once dead, refuelled above 0.2 or
            // indestructible; otherwise it restarts whenever it has stopped.
            if (dead || fuel > 0.2f || indestructible)
            {
                if (fuelLowBeep != null)
                    fuelLowBeep.Stop(AudioStopOptions.AsAuthored);
            }
            else
            {
                if (fuelLowBeep == null || fuelLowBeep.IsStopped)
                {
                    if (!indestructible)
                    {
                        fuelLowBeep = Sound.Register(Sound.soundBank.GetCue("FuelLow"));
                        fuelLowBeep.Play();
                    }
                }
            }
            // The top chassis darkens linearly below 0.2 fuel: fuel 0.1 gives a grey of 0.5.
            if (fuel < 0.2f)
            {
                float ff = fuel*5;
                chassisTop.Color = new Color(ff,ff,ff,1);
            }
            else
                chassisTop.Color = Color.White;
            // Heat above 1 explodes the player before the fuel check.
            if (hotness > 1) Explode();
            if (fuel <= 0) Death(true);
        }

        /// <summary>
        /// Ejects a share of mass as a rock opposite dv and adds dv to the player's velocity;
        /// proportion must lie strictly between 0 and 1. Dead players and zero dv return before
        /// anything changes.
        /// </summary>
        public void Propel(Vector2 dv, float proportion)
        {
            if (dead) return;
            float units = mass / ((float)Math.PI * Size * Size);
            float dm = mass * proportion;
            // Areas are conserved: with p 0.25 and Size 2, the rock radius is 1 and the player
            // becomes 2 * sqrt(0.75), about 1.732, and 1 + 3 = 4.
            float r = (float)Math.Sqrt(proportion)*Size;
            Vector2 ndv = dv;
            if (dv.LengthSquared() == 0) return;
            ndv.Normalize();
            mass -= dm;
            size *= (float)Math.Sqrt(1 - proportion);
            // With EjectEfficiency 1, the rock's velocity change of -(1/p - 1) dv exactly balances
            // the player's momentum gain of (1 - p) m dv.
            GameState.KnownUniverse.AddParticle(RockParticle.New(
                new InertialFrame(Position - (Size + r) * ndv, Velocity - Tweak.EjectEfficiency * dv * (1 / proportion - 1)),
                dm, r, ParticleTypeVisuals.PlanetVisualStrategy(new Vector3(1,0.1f,0.14f),
                    new Vector3(1,0.5f,0.5f),
                    new Vector3(1,0.75f,0.75f))));
            frame.Velocity += dv;
        }

        /// <summary>
        /// Momentum-conserving, area-adding merge using the momenta taken before mass changes;
        /// unlike the absorbs, it grants no fuel, sound or effects.
        /// </summary>
        public void Merge(IParticle other)
        {
            Vector2 otherP = other.Mass * other.Velocity;
            Vector2 ourP = Mass * Velocity;
            size = (float)Math.Sqrt(size * size + other.Size * other.Size);
            mass += other.Mass;
            frame.Velocity = (otherP + ourP) / Mass;
            GameState.KnownUniverse.RemoveParticle(other);
        }

        /// <summary>
        /// Wisps are carried through the same transformation as the player, both frame and size,
        /// and written back since they are structs.
        /// </summary>
        public override void Transport(Transportation t)
        {
            base.Transport(t);
            for (int i = 0; i < wisps.Count; i++)
            {
                EngineWisp wisp = wisps[i];
                wisp.Frame = t.TransportFrame(wisp.Frame);
                wisp.Size = t.TransportLength(wisp.Size);
                wisps[i] = wisp;
            }
        }

        /// <summary>
        /// Spawns 250 explosion particles around the player, flying outward at 100 * Size times
        /// their offset direction plus a random 20 * Size kick. It then hides the player and calls
        /// Death.
        /// </summary>
        private void Explode()
        {
            for (int i = 0; i < 250; i++)
            {
                Vector2 dr = GameState.RandRange(0.25f, 2.0f) * GameState.RandRadial();
                InertialFrame vir = new InertialFrame(Position + 0.5f * Size * dr,
                    Velocity + 10f * 10 * Size * dr + 20 * Size * GameState.RandRadial());
                ExplosionParticle ep = ExplosionParticle.New(vir, lastField, 0.25f * Size,
                    GameState.RandRange(25, 100) * Size,
                    1,
                    -GameState.RandRange(3, 6));
                GameState.KnownUniverse.AddEffectParticle(ep);
            }
            invisible = true;
            Death(true);
        }
    }
}
