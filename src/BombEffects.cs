/*
 * Two one-shot animated effects that move a sprite each frame and step its pattern until a set
 * number of steps ends them. BombEffect hands movement to a caller-supplied delegate that may
 * change both the position and the sprite, while BombEffect1 moves by a fixed velocity and spin.
 * The many BombEffect1 constructors all lead into one full constructor, and most of them take the
 * sprite pattern, step interval and step count from BombData tables keyed by BombType. In both
 * classes the action callback advances state, onDraw copies the position to the sprite, and Die
 * disposes the sprite and sets deadFlag.
 */
namespace sample{
    class BombEffect : GameObject{
        public const float BASE_Z = 40;
        int t;
        Sprite graphic;
        int interval, nextFrame;
        int maxPattern, patternCount;

        /// <summary>
        /// Called once per FrameAct with the position by reference and t counting from 0. Whatever
        /// it writes to x and y becomes the effect's position, and it may also change the sprite.
        /// </summary>
        public delegate void moveFunc(ref float x,ref float y,Sprite s,int t);
        moveFunc f;

        public BombEffect(int priority, int delay,
            float x, float y,float z,
            Sprite s,int interval,int maxPattern,
            moveFunc f)
            :base(priority,delay){
            this.x = x;
            this.y = y;
            t = 0;
            graphic = s;
            // The sprite stays hidden until the first FrameAct call makes it visible.
            graphic.Visible = false;
            this.interval = interval;
            // nextFrame is the value t must pass for the next pattern step; it starts one interval
            // out.
            nextFrame = interval;
            this.maxPattern = maxPattern;
            patternCount = 0;
            this.f = f;

            action = FrameAct;
            onDraw = Draw;
        }

        void FrameAct() {
            graphic.Visible = true;

            f(ref x, ref y, graphic, t);

            t++;
            // Because the test is t > nextFrame after the increment, the first step comes when t
            // reaches interval + 1 and each later step comes interval calls after that: with
            // interval 3, steps happen as t becomes 4, 7 and 10.
            if (t > nextFrame) {
                graphic.pattern++;
                nextFrame += interval;
                patternCount++;
            }
            // This is checked every call, so maxPattern 0 ends the effect on its first FrameAct.
            // With maxPattern 2 and interval 3, it dies on the call where t becomes 7.
            if (patternCount == maxPattern) {
                Die();
            }
        }
        void Draw() {
            graphic.X = x;
            graphic.Y = y;
        }
        protected override void Die() {
            graphic.Dispose();
            deadFlag = true;
        }
    }
    class BombEffect1 : GameObject{
        public const float DEFAULT_Z = 40;
        Sprite sprite;
        int counter, interval, nPattern, maxPattern;
        float vx, vy, omega;
        /// <summary>
        /// Alpha and blend mode used by the short constructors that take no alpha arguments.
        /// </summary>
        private static AlphaOptions defaultAlphaType = AlphaOptions.normal;
        private static float defaultAlpha = 1;
        public BombEffect1(int priority, int delay,
            float x, float y,float z,
            Sprite.SpritePattern spriteType,
            int interval, int maxPattern,
            float vx, float vy, int angle, float omega,
            float alpha,AlphaOptions alphaType,float mx,float my,bool shadow)
            : base(priority, delay) {
            this.x = x;
            this.y = y;
            this.vx = vx;
            this.vy = vy;
            this.omega = omega;
            sprite = new Sprite(x,y,z,spriteType,0,angle,alpha,alphaType,mx,my);
            sprite.HasShadow = shadow;
            this.interval = interval;
            this.maxPattern = maxPattern;
            counter = 0;
            nPattern = 0;
            action = Move;
            onDraw = Draw;
        }
        /// <summary>
        /// Same as the full constructor with the shadow turned on.
        /// </summary>
        public BombEffect1(int priority, int delay,
            float x, float y, float z,
            Sprite.SpritePattern spriteType,
            int interval, int maxPattern,
            float vx, float vy, int angle, float omega,
            float alpha, AlphaOptions alphaType, float mx, float my)
            : this(priority, delay,
                x, y, z, spriteType, interval, maxPattern,
                vx, vy, angle, omega, alpha, alphaType, mx, my,true) {
        }
        /// <summary>
        /// The BombType overloads read the sprite pattern, step interval and step count from
        /// BombData, so each bomb type's look and lifetime come from those tables.
        /// </summary>
        public BombEffect1(int priority, int delay,
            float x, float y,BombType bombType,
            float vx, float vy, float omega,
            float alpha,AlphaOptions alphaType,float mx,float my)
            : this(priority, delay,
            x, y, DEFAULT_Z, BombData.spritePattern[bombType],
            BombData.interval[bombType], BombData.maxPattern[bombType],
            vx, vy, 0, omega, alpha, alphaType, mx, my) {
        }
        /// <summary>
        /// Turns angle and speed into velocity with Functions.Cos and Functions.Sin and also passes
        /// angle as the sprite's starting rotation. Here angle is int while the vx/vy overload
        /// takes a float in that place, so a call with an int there picks this angle-and-speed
        /// form. Pass a float to set the velocity directly; the same holds for each later vx/vy and
        /// angle/speed pair.
        /// </summary>
        public BombEffect1(int priority,int delay,
            float x,float y, BombType bombType,
            int angle, float speed,float omega,
            float alpha, AlphaOptions alphaType, float mx, float my)
            :this(priority,delay,
                x,y,DEFAULT_Z,BombData.spritePattern[bombType],
                BombData.interval[bombType],BombData.maxPattern[bombType],
                speed*Functions.Cos(angle),speed*Functions.Sin(angle),angle,omega,
                alpha,alphaType,mx,my){
        }
        /// <summary>
        /// Priority and delay are 0 in this overload and the later ones that lack them.
        /// </summary>
        public BombEffect1(float x, float y,float z, BombType bombType,
            float vx, float vy,
            float alpha, AlphaOptions alphaType, float mx, float my)
            : this(0, 0,
            x, y,z, BombData.spritePattern[bombType],
            BombData.interval[bombType], BombData.maxPattern[bombType],
            vx, vy, 0, 0, alpha, alphaType, mx, my) {
        }
        public BombEffect1(float x, float y, float z,BombType bombType,
            int angle, float speed,
            float alpha, AlphaOptions alphaType, float mx, float my)
            : this(0, 0,
                x, y, z,BombData.spritePattern[bombType],
                BombData.interval[bombType], BombData.maxPattern[bombType],
                speed * Functions.Cos(angle), speed * Functions.Sin(angle),angle, 0,
                alpha, alphaType, mx, my) {
        }
        public BombEffect1(float x,float y,BombType bombType,
            float vx, float vy, 
            float alpha,AlphaOptions alphaType,float mx,float my)
            :this(0,0,
            x,y, DEFAULT_Z,BombData.spritePattern[bombType],
            BombData.interval[bombType],BombData.maxPattern[bombType],
            vx,vy,0,0,alpha,alphaType,mx,my){
        }
        public BombEffect1(float x, float y, BombType bombType,
            int angle, float speed, 
            float alpha, AlphaOptions alphaType, float mx, float my)
            : this(0, 0,
                x, y, DEFAULT_Z, BombData.spritePattern[bombType],
                BombData.interval[bombType], BombData.maxPattern[bombType],
                speed * Functions.Cos(angle), speed * Functions.Sin(angle),
                angle, 0, alpha, alphaType, mx, my) {
        }
        public BombEffect1(int priority,int delay,
            float x,float y,BombType bombType,
            float vx,float vy)
            :this(priority,delay,
            x,y,DEFAULT_Z,BombData.spritePattern[bombType],
            BombData.interval[bombType],BombData.maxPattern[bombType],
            vx,vy,0,0,defaultAlpha,defaultAlphaType,1,1){
        }
        /// <summary>
        /// Unlike the angle overloads that take alpha, this one and the last one pass 0 as the
        /// sprite rotation, so the sprite stays unrotated while moving along angle.
        /// </summary>
        public BombEffect1(int priority,int delay,
            float x,float y,BombType bombType,
            int angle,float speed)
            :this(priority,delay,
                x,y,DEFAULT_Z,BombData.spritePattern[bombType],
                BombData.interval[bombType],BombData.maxPattern[bombType],
                speed*Functions.Cos(angle),speed*Functions.Sin(angle),
                0,0,defaultAlpha,defaultAlphaType,1,1){
        }
        public BombEffect1(float x,float y,BombType bombType,
            float vx, float vy)
            : this(0,0,
            x,y,DEFAULT_Z,BombData.spritePattern[bombType],
            BombData.interval[bombType],BombData.maxPattern[bombType],
            vx,vy,0,0,defaultAlpha,defaultAlphaType,1,1) {
        }
        public BombEffect1(float x, float y, BombType bombType,
            int angle, float speed)
            : this(0, 0,
                x, y, DEFAULT_Z,BombData.spritePattern[bombType],
                BombData.interval[bombType], BombData.maxPattern[bombType],
                speed * Functions.Cos(angle), speed * Functions.Sin(angle),
                0, 0,defaultAlpha, defaultAlphaType, 1, 1) {
        }
        /// <summary>
        /// Pattern steps come every interval + 1 calls, because counter runs from 0 to interval
        /// before it resets. With interval 2 and maxPattern 2, steps fall on calls 3 and 6 and the
        /// effect dies on call 9, that is (maxPattern + 1) × (interval + 1). A negative interval
        /// never equals counter, so the pattern never steps and the effect never ends this way.
        /// </summary>
        void Move() {
            x += vx;
            y += vy;
            // omega is added to the rotation on every call, giving a constant spin per frame.
            sprite.Degree += omega;
            if (counter == interval) {
                counter = 0;
                if (nPattern < maxPattern) {
                    sprite.pattern++;
                    nPattern++;
                }else {
                    Die();
                }
            } else counter++;
        }
        void Draw() {
            sprite.X = x;
            sprite.Y = y;
        }
        protected override void Die() {
            sprite.Dispose();
            deadFlag = true;
        }
    }
}
