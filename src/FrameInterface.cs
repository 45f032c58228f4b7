using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Framework.Widgets;

namespace Gravity
{
    /// <summary>
    /// Owns the tree root. numParticles mirrors the leaf count and decides the root's shape: 0
    /// means null, 1 a leaf, 2 or more a branch.
    /// </summary>
    class FrameInterface
    {

        int numParticles = 0;
        Frame top = null;


        public FrameInterface()
        {
            numParticles = 0;
            top = null;
        }

        /// <summary>
        /// Only drops the root reference and the count.
        /// </summary>
        public void Clear()
        {
            top = null;
            numParticles = 0;
        }

        public void Add(IParticle p)
        {
            // Count 1 means the root is a leaf and must be wrapped in a branch. Count 2 or more
            // guarantees the cast to FrameBranch below.
            if (numParticles == 0)
            {
                top = FrameLeaf.New(p);
            }
            else if (numParticles == 1)
            {
                top = FrameBranch.New(top, FrameLeaf.New(p));
            }
            else
            {
                ((FrameBranch)top).Add(FrameLeaf.New(p));
            }
            numParticles += 1;
        }

        /// <summary>
        /// Takes a pointer to a frame, and expands it by inserting a subframe.
        /// The new frame will contain as members all of the members of to, and then
        /// all of the members of subframe.
        /// </summary>
        /// <param name="to">The frame to be modified</param>
        /// <param name="subframe">The frame to be added</param>
        static void AddFrame(ref Frame to, Frame subframe)
        {
            // A null frame is simply replaced. A leaf gets wrapped in a new branch. A branch grows
            // in place, so a reference to it stays valid.
            if (to == null)
                to = subframe;
            else if (to is FrameLeaf)
                to = FrameBranch.New(to, subframe);
            else if (to is FrameBranch)
                ((FrameBranch)to).Add(subframe);
        }

        /// <summary>
        /// Adds ps to the frame tree, with the enumeration order as the nesting order.
        /// The first particle will be added first, and the last particle last.
        /// </summary>
        /// <param name="ps"></param>
        public void AddInside(IEnumerable<IParticle> ps)
        {
            // On an empty tree this falls back to Add, which keeps the root-shape rules above.
            if (numParticles == 0)
            {
                foreach (var p in ps)
                    Add(p);

                return;
            }

            // The new particles are first built into their own subtree. That subtree joins the
            // existing root as one child, keeping the group nested together.
            Frame wf = null;
            foreach (var p in ps)
            {
                AddFrame(ref wf, FrameLeaf.New(p));
                numParticles += 1;
            }

            // An empty sequence leaves the tree untouched.
            if (wf != null)
                AddFrame(ref top, wf);
        }

        /// <summary>
        /// Adds ps to the frame tree, with the enumeration order as the nesting order.
        /// The last particle will be added first, and the first particle last.
        /// </summary>
        /// <param name="ps"></param>
        public void AddOutside(IEnumerable<IParticle> ps)
        {
            // On an empty tree this falls back to Add, which keeps the root-shape rules above.
            if (numParticles == 0)
            {
                foreach (var p in ps)
                    Add(p);

                return;
            }

            Frame wf = null;
            foreach (var p in ps)
            {
                AddFrame(ref wf, FrameLeaf.New(p));
                numParticles += 1;
            }

            // The existing tree is added last, inside the new group, and the group becomes the
            // root. If ps was empty, wf is null and top comes back unchanged.
            AddFrame(ref wf, top);
            top = wf;
        }

        /// <summary>
        /// Calculates all particle interactions in the tree.
        /// </summary>
        /// <param name="G"></param>
        /// <param name="FrameError"></param>
        public void Calculate(float G, float FrameError, Queue<Framework.Structures.Pair<IParticle, IParticle>> queue)
        {
            // The root gets a zero external field. Each branch then passes down what it gathered,
            // translated to its children's centres.
            if (top != null)
            {
                var cx = new CalculationContext
                {
                    G = G,
                    FrameError = FrameError
                };

                top.Calculate(cx, new GField(), queue);
            }
        }

        public void Maintain()
        {
            if (top != null) top.Maintain();
        }

        /// <summary>
        /// Removes the given particle from the tree.
        /// </summary>
        /// <param name="p"></param>
        public void Remove(IParticle p)
        {
            bool found;
            Frame repl;

            // Requires a non-empty tree. If the particle is missing this throws and numParticles
            // is left unchanged.
            top.Remove(p, out found, out repl);
            if (!found) throw new Exception("Particle to be removed not found");

            numParticles -= 1;
            // Consistency check: the root may only vanish when the last particle goes.
            if (repl == null && numParticles > 0) throw new Exception("Repl was null, but I still think we have particles in there...");
            top = repl;
        }

        /// <summary>
        /// Draws the outlines of the child frames.
        /// </summary>
        /// <param name="dev"></param>
        public void Draw(GraphicsDevice dev)
        {
            // Only branches have outlines, and a count of 2 or more guarantees the root is one.
            if (numParticles >= 2)
                ((FrameBranch)top).Draw(dev);
        }

        /// <summary>
        /// Locates chunks of particles to select. Input functions decide what is selected and what is not,
        /// while output is an enumeration of all selected particles, separated into whatever groups are most convenient
        /// for efficiency (enumerations of equalish mass).
        /// </summary>
        /// <param name="particleP">Takes one particle down to a bool, which is true if it's inside the selection</param>
        /// <param name="frameP">Takes a frame outline (center, radius) down to a bool, which is true if it's
        /// completely inside the selection.
        /// </param>
        /// <returns>An enumeration of many enumerations of selected particles</returns>
        public IEnumerable<IEnumerable<IParticle>> LocateFrames(Func<IParticle, bool> particleP, Func<Vector2, float, bool> frameP)
        {
            var q = new Queue<IEnumerable<IParticle>>();
            if (top == null)
            {
                return q;
            }
            // True means the whole tree is selected and fits frameP. It is then queued as a single
            // group.
            if (FrameFuncs.LocateFramesWorker(top, particleP, frameP, q))
            {
                q.Enqueue(FrameFuncs.Members(top));
            }
            return q;
        }

    }

    class CalculationContext
    {
        public float G, FrameError;
    }

    /// <summary>
    /// Wraps one particle. Its bounding radius is the particle's size, and it adds nothing to the
    /// nesting metric.
    /// </summary>
    class FrameLeaf : Frame, IFactoryItem
    {
        private int pooldex;

        public int Pooldex
        {
            get
            {
                return pooldex;
            }
            set
            {
                pooldex = value;
            }
        }

        IParticle p;
        public IParticle Particle { get { return p; } }

        private FrameLeaf()
        {
            p = null;
        }


        static Factory<FrameLeaf> FrameLeafFactory = new Factory<FrameLeaf>(MemoryPoolSizes.FrameLeaf, () => { return new FrameLeaf(); });

        public static FrameLeaf New(IParticle p)
        {
            var res = FrameLeafFactory.Create();
            res.p = p;

            return res;
        }



        /// <summary>
        /// Returns the node to its pool. The particle reference is kept until New overwrites it.
        /// </summary>
        public void Delete()
        {
            FrameLeafFactory.Return(this);
        }

        #region implementation
        public Vector2 Position
        {
            get { return p.Position; }
        }
        public float Mass
        {
            get { return p.Mass; }
        }
        public float Radius
        {
            get { return p.Size; }
        }
        public float Metric
        {
            get { return 0; }
        }
        public int Count
        {
            get { return 1; }
        }
        /// <summary>
        /// By now extField holds every far-field contribution gathered on this leaf's ancestors.
        /// </summary>
        public void Calculate(CalculationContext cx, GField extField, Queue<Framework.Structures.Pair<IParticle, IParticle>> collisions)
        {
            p.ApplyField(extField);
        }
        public void Maintain() { }
        public void Remove(IParticle par, out bool found, out Frame repl)
        {
            repl = null;
            // A found leaf reports a null replacement, which tells the parent to drop it.
            found = p.Equals(par);
        }
        #endregion
    }

    /// <summary>
    /// Binary node caching mass, centre of mass, bounding radius, leaf count and metric. The cached
    /// values are only current after Recache.
    /// </summary>
    class FrameBranch : Frame, IFactoryItem
    {
        private int pooldex;

        public int Pooldex
        {
            get
            {
                return pooldex;
            }
            set
            {
                pooldex = value;
            }
        }

        Frame left, right;
        public Frame Left { get { return left; } }
        public Frame Right { get { return right; } }

        Vector2 position;
        float mass;
        float radius;
        float metric;
        int count;

        /// <summary>
        /// Field from far sources gathered during the current Calculate pass. It is pushed down to
        /// the children and then cleared.
        /// </summary>
        GField fieldAccum;

        private FrameBranch() { }

        static Factory<FrameBranch> FrameBranchFactory = new Factory<FrameBranch>(MemoryPoolSizes.FrameBranch, () => { return new FrameBranch(); });

        public static FrameBranch New(Frame left, Frame right)
        {
            var res = FrameBranchFactory.Create();
            res.left = left;
            res.right = right;
            res.Recache();

            return res;
        }

        /// <summary>
        /// Copies children and cached values but not fieldAccum. Add uses this to push this node's
        /// contents one level down.
        /// </summary>
        public static FrameBranch New(FrameBranch o)
        {
            var res = FrameBranchFactory.Create();
            res.CopyFrom(o);

            return res;
        }

        public void Delete()
        {
            FrameBranchFactory.Return(this);
        }

        void CopyFrom(FrameBranch o)
        {
            this.left = o.left;
            this.right = o.right;
            this.position = o.position;
            this.mass = o.mass;
            this.radius = o.radius;
            this.metric = o.metric;
            this.count = o.count;
        }

        public Vector2 Position
        {
            get { return position; }
        }
        public float Mass
        {
            get { return mass; }
        }
        public float Radius
        {
            get { return radius; }
        }
        public float Metric
        {
            get { return metric; }
        }
        public int Count
        {
            get { return count; }
        }
        enum Side { Left, Right };
        public void Accum(GField f)
        {
            fieldAccum += f;
        }
        public void Calculate(CalculationContext cx, GField extField, Queue<Framework.Structures.Pair<IParticle, IParticle>> collisions)
        {
            // Both directions run before descending, so each side has finished accumulating the
            // other's field into its subtree before that subtree is calculated.
            FrameFuncs.ExtCalculate(cx, left, right, collisions);
            FrameFuncs.ExtCalculate(cx, right, left, collisions);
            // Ancestor fields and this node's accumulation are re-centred on each child. Clearing
            // afterwards makes the next pass start from zero.
            var oldFieldAccum = fieldAccum + extField;
            left.Calculate(cx, oldFieldAccum.Translate(left.Position - position), collisions);
            right.Calculate(cx, oldFieldAccum.Translate(right.Position - position), collisions);
            fieldAccum = new GField();
        }
        /// <summary>
        /// Bottom-up, so Recache and the swap checks see up-to-date child values.
        /// </summary>
        public void Maintain()
        {
            left.Maintain();
            right.Maintain();
            Recache();
            CheckSwaps();
        }
        /// <summary>
        /// Tries trading one grandchild with the sibling subtree. A swap is made only if the best
        /// candidate's metric is strictly below the current one.
        /// </summary>
        private void CheckSwaps()
        {
            float bestMetric = float.MaxValue;
            Side outer = Side.Left;
            Side inner = Side.Left;
            if (left is FrameBranch)
                ((FrameBranch)left).SwapHelper(Side.Left, right, ref bestMetric, ref outer, ref inner);
            if (right is FrameBranch)
                ((FrameBranch)right).SwapHelper(Side.Right, left, ref bestMetric, ref outer, ref inner);
            if (bestMetric < metric)
            {
                // The returned child is the one evicted from the inner branch, and it takes the
                // sibling's old place.
                if (outer == Side.Left)
                    right = ((FrameBranch)left).Swap(inner, right);
                else
                    left = ((FrameBranch)right).Swap(inner, left);
                Recache();
            }
        }
        /// <summary>
        /// Scores both ways of trading one of this node's children for other. The first candidate
        /// evicts right, the second evicts left. innerSide records which child would go.
        /// </summary>
        private void SwapHelper(Side mySide, Frame other, ref float bestMetric, ref Side outerSide, ref Side innerSide)
        {
            var curMetric = FrameFuncs.NestingMetric(left, other, right);
            if (curMetric < bestMetric)
            {
                bestMetric = curMetric;
                outerSide = mySide;
                innerSide = Side.Right;
            }
            curMetric = FrameFuncs.NestingMetric(other, right, left);
            if (curMetric < bestMetric)
            {
                bestMetric = curMetric;
                outerSide = mySide;
                innerSide = Side.Left;
            }
        }
        /// <summary>
        /// Puts other in place of one child and returns the evicted child. The changed branch is
        /// re-cached and re-checked recursively.
        /// </summary>
        private Frame Swap(Side side, Frame other)
        {
            if (side == Side.Left)
            {
                var oldLeft = left;
                left = other;
                Recache();
                CheckSwaps();
                return oldLeft;
            }
            else
            {
                var oldRight = right;
                right = other;
                Recache();
                CheckSwaps();
                return oldRight;
            }
        }
        /// <summary>
        /// This node's current contents move into a copy that becomes the left child. The node
        /// object itself stays in place, so references to it, such as the root, remain valid.
        /// </summary>
        public void Add(Frame frame)
        {
            var newBranch = FrameBranch.New(this);
            left = newBranch;
            right = frame;
            Recache();
            CheckSwaps();
        }
        /// <summary>
        /// Total mass must be nonzero. For example, mass 1 at (0,0) r 1 and mass 3 at (4,0) r 1
        /// give mass 4, position (3,0) and radius max(3+1, 1+1) = 4. The metric then adds 16 to the
        /// children's metrics.
        /// </summary>
        private void Recache()
        {
            mass = left.Mass + right.Mass;

            position = (left.Mass * left.Position + right.Mass * right.Position) / mass;
            radius = Math.Max((left.Position - position).Length() + left.Radius,
                (right.Position - position).Length() + right.Radius);
            count = left.Count + right.Count;
            metric = left.Metric + right.Metric + radius * radius;
        }

        public void Draw(GraphicsDevice device)
        {
            var outline = new Circle(position, radius, Color.Green);
            outline.Draw(device);
            if (left is FrameBranch)
                ((FrameBranch)left).Draw(device);
            if (right is FrameBranch)
                ((FrameBranch)right).Draw(device);
        }

        /// <summary>
        /// A child is searched only if the particle's current position lies within that child's
        /// cached radius.
        /// </summary>
        public void Remove(IParticle p, out bool found, out Frame repl)
        {
            bool foundl, foundr;
            Frame replacementl, replacementr;
            if ((p.Position - left.Position).Length() <= left.Radius)
            {
                left.Remove(p, out foundl, out replacementl);
                if (foundl)
                {
                    found = true;
                    // The child was the particle's leaf, so this branch collapses. The sibling
                    // takes its place and the branch goes back to its pool.
                    if (replacementl == null)
                    {
                        repl = right;
                        Delete();
                    }
                    else
                    {
                        left = replacementl;
                        repl = this;
                        Recache();
                    }
                    return;

                }
            }
            if ((p.Position - right.Position).Length() <= right.Radius)
            {
                right.Remove(p, out foundr, out replacementr);
                if (foundr)
                {
                    found = true;
                    if (replacementr == null)
                    {
                        repl = left;
                        Delete();
                    }
                    else
                    {
                        right = replacementr;
                        repl = this;
                        Recache();
                    }
                    return;
                }
            }
            found = false;
            repl = null;
        }

    }

    static class FrameFuncs
    {
        /// <summary>
        /// Estimates the maximum percent error in the acceleration field.
        /// </summary>
        /// <param name="G"></param>
        /// <param name="targetRadius"></param>
        /// <param name="separation"></param>
        /// <param name="sourceMass"></param>
        /// <returns></returns>
        public static float ExtError(float G, float targetRadius, float separation, float sourceMass)
        {
            // Defined only for separation > targetRadius. For example, G = 1, m = 1, r = 1, s = 2
            // gives 1 - 1.5/2 = 0.25.
            return G * sourceMass * (1.0f / (separation - targetRadius) - (1.0f + targetRadius / separation) / separation);
        }

        /// <summary>
        /// Estimates the maximum error in the acceleration field by using the acceleration field from
        /// the closest point to the target particle to estimate the value at the target particle. The
        /// maximum error may be achieved by any point, since frames are circular.
        /// </summary>
        /// <param name="G"></param>
        /// <param name="sourceMass"></param>
        /// <param name="sourceRadius"></param>
        /// <param name="separation"></param>
        /// <returns></returns>
        public static float DistError(float G, float sourceMass, float sourceRadius, float separation)
        {
            // Compares the mean of the near-edge and far-edge field terms with the centre term. It
            // needs separation > sourceRadius. For example, G = 1, m = 1, r = 1, s = 2 gives 1/6 +
            // 1/2 - 1/2 ≈ 0.167.
            return G * sourceMass * (0.5f / (separation + sourceRadius) + 0.5f / (separation - sourceRadius) - 1.0f / separation);
        }

        /// <summary>
        /// Recursively finds the members of a frame. Should not be used in an actual
        /// calculation context; the tree should do that. It's just fine for outside
        /// stuff.
        /// </summary>
        /// <param name="f"></param>
        /// <returns></returns>
        public static IEnumerable<IParticle> Members(Frame f)
        {
            // Lazy and recursive, so the tree must not change while the result is being
            // enumerated.
            var fl = f as FrameLeaf;
            if (fl != null)
                yield return fl.Particle;
            var fb = f as FrameBranch;
            if (fb != null)
            {
                foreach (var p1 in Members(fb.Left))
                    yield return p1;
                foreach (var p2 in Members(fb.Right))
                    yield return p2;
            }
        }

        /// <summary>
        /// Internal helper function for LocateFrames. Sets up the work stack; calls with zero initial
        /// offset will be interior to frames, probably not what you want. Test touching the frame against
        /// frame P to get more suitable results; it's best to consider particles selected by communted
        /// position, though.
        /// </summary>
        /// <param name="f"></param>
        /// <param name="particleP"></param>
        /// <param name="frameP"></param>
        /// <param name="output"></param>
        /// <returns>true iff an outer frame should be enqueued</returns>
        public static bool LocateFramesWorker(Frame f, Func<IParticle, bool> particleP,
            Func<Vector2, float, bool> frameP, Queue<IEnumerable<IParticle>> output)
        {
            {
                // Returns true when the whole subtree is selected, letting the caller merge it
                // into a larger group. When it returns false, fully selected children have already
                // been queued.
                var fl = f as FrameLeaf;
                if (fl != null)
                {
                    return particleP(fl.Particle);
                }
            }
            {
                var fb = f as FrameBranch;
                if (fb != null)
                {
                    var l = LocateFramesWorker(fb.Left, particleP, frameP, output);
                    var r = LocateFramesWorker(fb.Right, particleP, frameP, output);
                    if (l && r)
                    {
                        // Both halves are selected, but they merge only if the combined circle
                        // passes frameP. Otherwise each half is queued separately.
                        if (frameP(fb.Position, fb.Radius))
                            return true;
                    }
                    if (l)
                    {
                        output.Enqueue(Members(fb.Left));
                    }
                    if (r)
                    {
                        output.Enqueue(Members(fb.Right));
                    }
                    return false;
                }
            }
            // Only leaves and branches are expected here.
            throw new Exception("I didn't think there were any more types of frame...");
        }

        /// <summary>
        /// Returns nesting metric, the sum of radiuses when nested left, middle, right.
        /// A good heuristic for this is the same as an optimization for N-Nearest Neighbor problems:
        /// sum of tree radiuses. It follows from the behavior of the all-inclusive algorithm.
        /// </summary>
        /// <param name="a1"></param>
        /// <param name="a2"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static float NestingMetric(Frame a1, Frame a2, Frame b)
        {
            // Mirrors Recache for the hypothetical tree ((a1, a2), b). The result is comparable
            // with a branch's metric, which sums the same squared radii.
            var m1 = a1.Mass + a2.Mass;
            var c1 = (a1.Mass * a1.Position + a2.Mass * a2.Position) / m1;
            var r1 = Math.Max((a1.Position - c1).Length() + a1.Radius,
                (a2.Position - c1).Length() + a2.Radius);

            var m = m1 + b.Mass;
            var c = (m1 * c1 + b.Mass * b.Position) / m;
            var r = Math.Max((c1 - c).Length() + r1,
                (b.Position - c).Length() + b.Radius);

            return a1.Metric + a2.Metric + b.Metric + r1 * r1 + r * r;
        }

        static void ExtCalculateLL(CalculationContext cx, FrameLeaf source, FrameLeaf target, Queue<Framework.Structures.Pair<IParticle, IParticle>> collisions)
        {
            // Touching counts as overlap. Squared distances avoid a square root. Each overlapping
            // pair that reaches this test can be queued once per direction.
            float minDist = source.Particle.Size + target.Particle.Size;
            float distSq = (source.Particle.Position - target.Particle.Position).LengthSquared();
            if (distSq <= minDist * minDist)
                collisions.Enqueue(new Framework.Structures.Pair<IParticle, IParticle>(source.Particle, target.Particle));
            // Inside the source's disc, a uniform density Mass/(π·Size²) replaces the point-mass
            // field, avoiding its blow-up at short range.
            if (distSq < source.Particle.Size * source.Particle.Size)
            {
                float density = source.Particle.Mass / ((float)Math.PI * source.Particle.Size * source.Particle.Size);
                target.Particle.ApplyField(GField.InternalFieldAt(cx.G, density, source.Position, target.Position));
            }
            else
            {
                target.Particle.ApplyField(GField.FieldAt(cx.G, source.Mass, source.Position, target.Position));
            }
        }

        static void ExtCalculateLB(CalculationContext cx, FrameLeaf source, FrameBranch target, Queue<Framework.Structures.Pair<IParticle, IParticle>> collisions)
        {
            float dist = (source.Position - target.Position).Length();
            float disterr = dist * dist;
            // The whole target branch takes one field, evaluated at its centre of mass, only when
            // the two are apart and the target is small for this distance. Otherwise the target is
            // split.
            if (dist > source.Radius + target.Radius && Tweak.FrameError * disterr > target.Radius * (2 * Tweak.G * source.Mass + Tweak.FrameError * target.Radius))
            {

                target.Accum(GField.FieldAt(cx.G, source.Mass, source.Position, target.Position));
            }
            else
            {
                ExtCalculate(cx, source, target.Left, collisions);
                ExtCalculate(cx, source, target.Right, collisions);
            }
        }

        static void ExtCalculateBL(CalculationContext cx, FrameBranch source, FrameLeaf target, Queue<Framework.Structures.Pair<IParticle, IParticle>> collisions)
        {
            float dist = (source.Position - target.Position).Length();
            // The source branch acts as a point mass only when it is separated and its spread
            // error is under the threshold. Otherwise the source is split.
            if (dist > source.Radius + target.Radius && DistError(cx.G, source.Mass, source.Radius, dist) < Tweak.FrameError)
            {
                target.Particle.ApplyField(GField.FieldAt(cx.G, source.Mass, source.Position, target.Position));
            }
            else
            {
                ExtCalculate(cx, source.Left, target, collisions);
                ExtCalculate(cx, source.Right, target, collisions);
            }
        }

        static void ExtCalculateBB(CalculationContext cx, FrameBranch source, FrameBranch target, Queue<Framework.Structures.Pair<IParticle, IParticle>> collisions)
        {
            float dist = (source.Position - target.Position).Length();
            float targetRadius = target.Radius;
            // The source is first checked for whether it can act as a point. If it can, the target
            // is then checked for whether it is small enough to share one field; if not, the
            // target is split. If the source cannot act as a point, the source is split.
            if (dist > source.Radius + target.Radius && DistError(cx.G, source.Mass, source.Radius, dist) < Tweak.FrameError)
            {
                if (ExtError(cx.G, targetRadius, dist, source.Mass) < cx.FrameError)
                {
                    target.Accum(GField.FieldAt(cx.G, source.Mass, source.Position, target.Position));
                }
                else
                {
                    ExtCalculate(cx, source, target.Left, collisions);
                    ExtCalculate(cx, source, target.Right, collisions);
                }
            }
            else
            {
                ExtCalculate(cx, source.Left, target, collisions);
                ExtCalculate(cx, source.Right, target, collisions);
            }
        }

        /// <summary>
        /// An imperfect (not conservative) method of tree-tree interactions.
        /// It attempts to guess what things would look like to the children and use the
        /// knowledge to run the algorithm recursively, where normally it would conclude that the
        /// various fields are too similar to each other, the distance along the tree too different,
        /// or the distance between the two frames too great, and just conclude that the source frame
        /// interacts with the target frame.
        /// </summary>
        /// <param name="cx"></param>
        /// <param name="source"></param>
        /// <param name="target"></param>
        public static void ExtCalculate(CalculationContext cx, Frame source, Frame target, Queue<Framework.Structures.Pair<IParticle, IParticle>> collisions)
        {
            {
                // Dispatches on the leaf-or-branch type of both frames. Any other frame type would
                // reach the branch overloads as null.
                var sl = source as FrameLeaf;
                if (sl != null)
                {
                    {
                        var tl = target as FrameLeaf;
                        if (tl != null)
                        {
                            ExtCalculateLL(cx, sl, tl, collisions);
                        }
                        else
                        {
                            var tb = target as FrameBranch;
                            ExtCalculateLB(cx, sl, tb, collisions);
                        }
                    }
                }
                else
                {
                    var sb = source as FrameBranch;
                    {
                        var tl = target as FrameLeaf;
                        if (tl != null)
                        {
                            ExtCalculateBL(cx, sb, tl, collisions);
                        }
                        else
                        {
                            var tb = target as FrameBranch;
                            ExtCalculateBB(cx, sb, tb, collisions);
                        }
                    }
                }
            }
        }
    }
}
