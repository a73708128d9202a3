/*
 * Runs the fourth boss as a chain of phases. Each frame, Step advances an ActionManager whose
 * action groups are the phases, then copies the mover's position and the shared angle into the
 * appearance, weapon system, container and hit boxes. A phase changes in one of two ways: an
 * action callback fires when entry or the container purge finishes, or OnHit sees armor fall past
 * a threshold. Every change first cancels the weapon system's attacks. Destruction goes through
 * onDestroyed, which Step also calls when the time limit reaches zero; it jumps to the destruction
 * group, whose action is given Die to tear down all three parts.
 */
using Sdl = global::Tao.Sdl.Sdl;
using Gl = global::Tao.OpenGl.Gl;
using Glu = global::Tao.OpenGl.Glu;
using Tao.OpenGl;
using System.Drawing;
using System.Diagnostics;
using sample.Actions;
using sample.MoveUtility;

namespace sample.Boss4
{
    class Boss4 : Boss
    {
        Boss4Appearance appearance;
        Boss4WeaponSystem weaponSystem;
        Boss4Container container;
        /// <summary>
        /// Heading shared with the turn actions through the getter and setter lambdas below; Step
        /// hands it to every part each frame.
        /// </summary>
        Angle angle;
        /// <summary>
        /// Tracks which phase group the ActionManager is running; OnHit reads it to decide whether
        /// an armor threshold applies.
        /// </summary>
        enum State
        {
            EnterBattleField,
            FirstAttack,
            ContainerPurge,
            SecondAttack,
            ThirdAttack,
            Destructing,
            Retreat
        }
        private State currentState;

        /// <summary>
        /// Frames left before the fight ends without a kill: 11500 at start, minus one per Step; at
        /// zero Step calls onDestroyed, which then adds no score.
        /// </summary>
        int timeLimit;

        public Boss4()
            : base(2200)
        {
            timeLimit = 11500;
            x = 240;
            y = 580;
            angle = new Angle(270);
            appearance = new Boss4Appearance(new PointF(x, y), angle, 30);
            // appearance must already exist here, because its OpenHatches and CloseHatches are
            // bound as delegates to that instance and binding them on null would throw.
            weaponSystem = new Boss4WeaponSystem(new PointF(x, y), angle, 30, appearance.OpenHatches, appearance.CloseHatches);
            container = new Boss4Container(new PointF(x, y), angle, 30);

            SetCollisions();
            SetParameters();

            action = Step;
            afterDraw = () => { };

            SetRandomMoveArea(new Point(240, 340), new Size(300, 60));
            mover = new AccelMoveHelper(new PointF(x, y));
            // The actions below get the mover and weapon system only through this shared
            // Boss4ActionBase call, not through their constructors.
            Boss4ActionBase.Init(mover, weaponSystem);
            // Group indices follow the phases: 0 entry, 1 first attack, 2 container purge, 3
            // second attack, 4 third attack, 5 destruction; GoNextGroup steps through them in
            // order and onDestroyed jumps straight to 5.
            actionManager = new ActionManager(
                /*actions:1*/
                new IActionObject[][] { 
                    new IActionObject[] { 
                        new Boss4EnterBattleFieldAction(
                            ()=>invincible=false,
                            ()=>{
                                // State is set before the group change, so OnHit's first-phase
                                // armor check applies from the next hit on.
                                currentState = State.FirstAttack;
                                TransitToNextState();
                            }
                            )
                        },
                    /*actions:2*/
                    new IActionObject[] {
                        new Boss4Action1_1(container),
                        new Boss4Action1_2(),
                    },
                    /*actions:3*/
                    new IActionObject[]{
                        new WaitAction(60),
                        new Boss4ContainerPurgeAction(
                            container,appearance,f=>invincible=f,
                            ()=>{
                                // Purge finished: enter group 3, where OnHit watches for armor to
                                // fall to 350.
                                currentState = State.SecondAttack;
                                TransitToNextState();
                           })
                    },
                    /*actions:4*/
                    new IActionObject[] {
                        new Boss4Action2_1(),
                        new Boss4Action2_2(),
                        new Boss4TurnAction(new Angle(90),a=>angle=a,()=>angle),
                        new Boss4GoUpwardAndFireAction(),
                        new Boss4TurnAndDisparseAction(a=>angle=a,()=>angle,540),
                        new WaitAction(60)
                    },
                    new IActionObject[] {
                        new Boss4Action3_0(a=>angle=a,()=>angle,b=>invincible=b),
                        new Boss4Action3_1()
                    },
                    new IActionObject[]{
                        new Boss4Destruction(Die)
                    }
                }
            );
            // The boss starts untouchable; the entry action's first callback clears this, and the
            // purge action switches it through its own setter.
            invincible = true;
            currentState = State.EnterBattleField;
            // Score that onDestroyed adds, but only while the time limit has not run out.
            ef = 160000;
        }

        /// <summary>
        /// Every phase change cancels pending attacks first, so fire queued by the previous group
        /// does not carry into the next one.
        /// </summary>
        private void TransitToNextState()
        {
            weaponSystem.CancelAllAttack();
            actionManager.GoNextGroup();
        }

        private void SetParameters()
        {
        }
        void SetCollisions()
        {
            collisions = new CollisionGroup();
            // Offsets are relative to the boss and are moved with its position and angle by
            // collisions.Update each Step; after the two boxes on the axis, the rest come in pairs
            // mirrored in the second coordinate.
            collisions.AddCollision(26, 0, 40, 40);
            collisions.AddCollision(-24, 0, 40, 40);
            collisions.AddCollision(-14, 17, 32, 32);
            collisions.AddCollision(-14, -17, 32, 32);
            collisions.AddCollision(0, 32, 24, 24);
            collisions.AddCollision(0, -32, 24, 24);
            collisions.AddCollision(18, 48, 24, 24);
            collisions.AddCollision(18, -48, 24, 24);
            collisions.AddCollision(41, 54, 24, 24);
            collisions.AddCollision(41, -54, 24, 24);
            collisions.AddCollision(15, 65, 24, 24);
            collisions.AddCollision(15, -65, 24, 24);
            collisions.AddCollision(-8, 68, 24, 24);
            collisions.AddCollision(-8, -68, 24, 24);
            collisions.AddCollision(-26, 61, 40, 40);
            collisions.AddCollision(-26, -61, 40, 40);
            collisions.AddCollision(-52, 75, 18, 18);
            collisions.AddCollision(-52, -75, 18, 18);
            collisions.AddCollision(-66, 75, 16, 16);
            collisions.AddCollision(-66, -75, 16, 16);
        }
        protected override bool IsHit(Collision c)
        {
            // A hit counts if it touches either the body boxes or the container's own check.
            return collisions.IsCollisioned(c) || container.CollisionCheck(c);
        }
        protected override void OnHit()
        {
            appearance.Hit();
            weaponSystem.Hit();
            container.Hit();
            // The first phase ends at armor 1250 or less and the second at 350 or less; hits in
            // any other state change no phase.
            switch (currentState)
            {
                case State.FirstAttack:
                    if (armor <= 1250)
                    {
                        TransitToNextState();
                        currentState = State.ContainerPurge;
                    }
                    break;
                case State.SecondAttack:
                    if (armor <= 350)
                    {
                        TransitToNextState();
                        currentState = State.ThirdAttack;
                    }
                    break;
            }
        }
        void Step()
        {
            // Actions run first, so the mover position read below is this frame's.
            actionManager.Step();
            timeLimit--;
            x = mover.Location.X;
            y = mover.Location.Y;
            var location = new PointF(x, y);
            // All parts get the same location and angle, so they stay lined up with the hit boxes
            // updated just after.
            appearance.Update(location, angle, 30f, armor);
            weaponSystem.Update(location, angle);
            container.Update(location, angle, 30f);
            collisions.Update(x, y, angle);
            DrawHitArea();
            // This is an exact-zero test; timeLimit keeps falling after this, so onDestroyed is
            // called from here only once.
            if (timeLimit == 0)
                onDestroyed();
        }
        /// <summary>
        /// Calls to this method are compiled only in DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        void DrawHitArea()
        {
        }

        public override void onDestroyed()
        {
            // Group 5 holds Boss4Destruction, which was given Die.
            actionManager.GoGroup(5);
            currentState = State.Destructing;
            lockable = false;
            // After a time-out timeLimit is 0 here, so no score is added.
            if(timeLimit>0)
                GameVariables.addScore(ef);
        }

        protected override void Die()
        {
            base.Die();
            appearance.Destroy();
            weaponSystem.Destroy();
            container.Destroy();
        }
    }
}
