/*
 * Builds a boss container from three layered sprite parts, a main body, a door and an inside
 * piece, and keeps them attached as the body moves. Main follows the body's point, angle and z,
 * while door and inside follow main with their own local offsets and local z, so they have to be
 * updated after main. A SpriteAnimation drives the door's pattern; OpenDoor plays it forward and
 * CloseDoor plays it backward. Hit and Destroy are passed on to every part.
 */
using System.Drawing;

namespace sample.Boss4 {
    class Boss4ContainerAppearance {
        GameObjectAppearance main, door, inside;
        SpriteAnimation doorAnimation;
        public PointF Location { get { return main.Position; } }
        public Angle Direction { get { return main.Angle; } }
        public bool IsDoorOpen { get { return doorAnimation.AnimationState != SpriteAnimation.State.Stop; } }
        public Boss4ContainerAppearance(PointF containerPoint,float bodyZ) {
            // The angle is 0 at construction, so each part's world position is the container point
            // plus its local offset.
            var mainLocalPos = new PointF();
            var mainPos = new PointF(containerPoint.X + mainLocalPos.X, containerPoint.Y + mainLocalPos.Y);
            var mainLocalZ = -3;
            main=new GameObjectAppearance (new Sprite(mainPos.X,mainPos.Y,bodyZ+mainLocalZ,Sprite.Boss4,10,true),mainLocalPos,new Angle(0),mainLocalZ);


            var doorLocalPos = new PointF(-51,0);
            // Local z steps down from main (-3) to door (-5) and inside (-6).
            var doorLocalZ=mainLocalZ-2;
            door=new GameObjectAppearance(new Sprite(mainPos.X+doorLocalPos.X,mainPos.Y+doorLocalPos.Y,bodyZ+doorLocalZ,Sprite.Boss4,14),doorLocalPos,new Angle(0),doorLocalZ);

            var insideLocalPos = new PointF(-40, 0);
            var insideLocalZ = doorLocalZ-1;
            inside = new GameObjectAppearance(new Sprite(mainPos.X + insideLocalPos.X, mainPos.Y + insideLocalPos.Y, bodyZ + insideLocalZ, Sprite.Boss4, 12,true), insideLocalPos, new Angle(0), insideLocalZ);

            doorAnimation = new SpriteAnimation(14,5,2,5);
        }
        public void Update(PointF bodyPoint,Angle bodyAngle,float bodyZ) {
            main.Update(bodyPoint,bodyAngle,bodyZ);
            door.Update(main.Position,main.Angle,main.Z);
            door.Pattern = doorAnimation.Current;
            inside.Update(main.Position, main.Angle, main.Z);
        }
        /// <summary>
        /// This overload also passes altitude down but does not set door.Pattern, so the door keeps
        /// whichever frame it showed last.
        /// </summary>
        public void Update(PointF bodyPoint,Angle bodyAngle,float bodyZ,float altitude) {
            main.Update(bodyPoint,bodyAngle,bodyZ,altitude);
            door.Update(main.Position,main.Angle,main.Z,main.Altitude);
            inside.Update(main.Position, main.Angle, main.Z, main.Altitude);
        }
        public void OpenDoor() {
            doorAnimation.AnimateOnce();
        }
        public void CloseDoor() {
            doorAnimation.AnimateReverseOnce();
        }
        public void Hit() {
            main.Hit();
            door.Hit();
            inside.Hit();
        }
        public void Destroy() {
            main.Destroy();
            door.Destroy();
            inside.Destroy();
            doorAnimation.Destroy();
        }
    }
}
