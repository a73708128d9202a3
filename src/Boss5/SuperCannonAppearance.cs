/*
 * Builds a seven-part cannon, its unfolding animation and a charge effect, then places every part
 * on each frame. Each part pairs a GameObjectAppearance with an AnimationSet. Update chains the
 * parts so that each is placed from its parent: the cylinder from the base, both gun houses from
 * the cylinder, the two side parts from the rear gun house, the outer barrel from the front gun
 * house and the inner barrel from the outer barrel. Unfold starts all seven sets, Hit and Destruct
 * reach every part, and Charge starts the charge effect.
 */
using System.Drawing;

namespace sample.Boss5
{
    class SuperCannonAppearance
    {
        private GameObjectAppearance cylinder;
        private GameObjectAppearance frontGunHouse;
        private GameObjectAppearance rearGunHouse;
        private GameObjectAppearance rearPartPortside;
        private GameObjectAppearance rearPartStarboardside;
        private GameObjectAppearance outerBarrel;
        private GameObjectAppearance innerBarrel;

        private Animation.AnimationSet cylinderAnimation;
        private Animation.AnimationSet frontGunHouseAnimation;
        private Animation.AnimationSet rearGunHouseAnimation;
        private Animation.AnimationSet rearPartPortsideAnimation;
        private Animation.AnimationSet rearPartStarboardsideAnimation;
        private Animation.AnimationSet outerBarrelAnimation;
        private Animation.AnimationSet innerBarrelAnimation;

        private SuperCannonChargeEffect chargeEffect;


        /// <summary>
        /// Point relative to the base where the charge effect is placed; Update rotates it by the
        /// base angle.
        /// </summary>
        private readonly static PointF gunPointOffset = new PointF(100f, 0f);


        /// <summary>
        /// The charge effect is created here because Update and Destruct call it without a null
        /// check.
        /// </summary>
        public SuperCannonAppearance()
        {
            SetSubAppearance();
            SetupAnimations();

            chargeEffect = new SuperCannonChargeEffect();
        }


        private void SetSubAppearance()
        {
            int altitude = -20;
            int zOffset = -10;

            // シリンダー
            this.cylinder = new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.SuperCannon, 8),
                new PointF(0f, 0f), new Angle(0f), 1f, 1);
            // Only the cylinder sets AltitudeOffset -20 and ExtraZOffset -10; in Update the other
            // parts are given cylinder.Altitude and cylinder.Z, or a parent's Z, and do not set
            // their own.
            this.cylinder.AltitudeOffset = altitude;
            this.cylinder.ExtraZOffset = zOffset;

            // 前楼
            this.frontGunHouse = new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.SuperCannon, 0),
                new PointF(16f, 0f), new Angle(0f), 3f, 1);

            // 後楼
            this.rearGunHouse = new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.SuperCannon, 2),
                new PointF(-16f, 0f), new Angle(0f), 4f, 1);

            // 後楼側面左舷
            this.rearPartPortside = new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.SuperCannon, 4),
                new PointF(-6f, 16f), new Angle(0f), 1f, 1);

            // 後楼側面右舷
            this.rearPartStarboardside = new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.SuperCannon, 6),
                new PointF(-6f, -16f), new Angle(0f), 1f, 1);

            // 砲管・外郭
            this.outerBarrel = new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.SuperCannon, 16),
                new PointF(-4f, 0f), new Angle(0f), -1f, 1);

            // 砲管・内側
            this.innerBarrel = new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.SuperCannon, 18),
                new PointF(5f, 0f), new Angle(0f), -1f, 1);
        }


        private void SetupAnimations()
        {
            int altitude = -20;
            int zOffset  =   0;
            // Every track opens with animationTime as a lead-in wait. Traced in ticks after Start:
            // the gun houses slide from 120 to 150; the side parts and the outer barrel wait 30
            // more and run from 150 to 165; the inner barrel waits 45 more and runs from 165 to
            // 180, so it starts only after the outer barrel has stopped. The cylinder's
            // rise-and-fall runs from 120 to 240.
            int animationTime = 120;
            int cylinderZ      = -10;
            int cylinderOrigin =   0;


            // シリンダ
            Animation.AnimationTrack ani1 = new Animation.AnimationTrack();
            ani1.AddWait(animationTime);
            ani1.AddOnceAnimation(new Animation.RiseAndFallMotion(altitude, zOffset, animationTime));

            Animation.AnimationTrack ani2 = new Animation.AnimationTrack();
            // Equal start and end values of -10 span the 120-tick lead-in, and the following
            // 1-tick motion takes Z from -10 to 0 as the rise-and-fall begins.
            ani2.AddOnceAnimation(new Animation.ZUniformMotion(cylinderZ, cylinderZ, animationTime));
            ani2.AddOnceAnimation(new Animation.ZUniformMotion(cylinderZ, cylinderOrigin, 1));

            // The cylinder is the only part whose set holds two tracks, one built on altitude and
            // one on Z.
            this.cylinderAnimation = new Animation.AnimationSet(new Animation.AnimationTrack[] { ani1, ani2 });


            // 前楼
            Animation.AnimationTrack ani3 = new Animation.AnimationTrack();
            ani3.AddWait(animationTime);
            ani3.AddOnceAnimation(new Animation.UniformMotion(new SizeF(0f, 0f), new SizeF(13f, 0f), 30));

            this.frontGunHouseAnimation = new Animation.AnimationSet(ani3);


            // 後楼
            Animation.AnimationTrack ani4 = new Animation.AnimationTrack();
            ani4.AddWait(animationTime);
            ani4.AddOnceAnimation(new Animation.UniformMotion(new SizeF(0f, 0f), new SizeF(-12f, 0f), 30));

            this.rearGunHouseAnimation = new Animation.AnimationSet(ani4);


            // 後楼側面左舷
            Animation.AnimationTrack ani5 = new Animation.AnimationTrack();
            ani5.AddWait(animationTime);
            ani5.AddWait(30);
            // Mirrors the starboard track: the same -12 slide, with a sideways 1 of opposite sign.
            ani5.AddOnceAnimation(new Animation.UniformMotion(new SizeF(0f, 0f), new SizeF(-12f, 1f), 15));

            this.rearPartPortsideAnimation = new Animation.AnimationSet(ani5);


            // 後楼側面右舷
            Animation.AnimationTrack ani6 = new Animation.AnimationTrack();
            ani6.AddWait(animationTime);
            ani6.AddWait(30);
            ani6.AddOnceAnimation(new Animation.UniformMotion(new SizeF(0f, 0f), new SizeF(-12f, -1f), 15));

            this.rearPartStarboardsideAnimation = new Animation.AnimationSet(ani6);


            // 砲管・外郭
            Animation.AnimationTrack ani7 = new Animation.AnimationTrack();
            ani7.AddWait(animationTime);
            ani7.AddWait(30);
            ani7.AddOnceAnimation(new Animation.UniformMotion(new SizeF(0f, 0f), new SizeF(32f, 0f), 15));

            this.outerBarrelAnimation = new Animation.AnimationSet(ani7);


            // 砲管・内側
            Animation.AnimationTrack ani8 = new Animation.AnimationTrack();
            ani8.AddWait(animationTime);
            ani8.AddWait(45);
            // The extra wait of 45 equals the outer barrel's wait of 30 plus its 15-tick run.
            ani8.AddOnceAnimation(new Animation.UniformMotion(new SizeF(0f, 0f), new SizeF(21f, 0f), 15));

            this.innerBarrelAnimation = new Animation.AnimationSet(ani8);
        }


        public void Update(PointF baseLocation, Angle baseAngle, float baseZ)
        {
            // シリンダ
            cylinder.Update(baseLocation, baseAngle, baseZ, 100f);
            // Each appearance is updated and its animation set applied before any child reads its
            // Position, Angle or Z; a child moved above its parent would be placed from stale
            // values. Only the cylinder gets the fixed altitude 100, and every other part takes
            // cylinder.Altitude, even when its parent is another part.
            cylinderAnimation.Update(cylinder);

            
            // 前楼
            frontGunHouse.Update(cylinder.Position, cylinder.Angle, cylinder.Z, cylinder.Altitude);
            frontGunHouseAnimation.Update(frontGunHouse);

  
            // 後楼
            rearGunHouse.Update(cylinder.Position, cylinder.Angle, cylinder.Z, cylinder.Altitude);
            rearGunHouseAnimation.Update(rearGunHouse);	


            // 後楼側面左舷
            rearPartPortside.Update(rearGunHouse.Position, rearGunHouse.Angle, rearGunHouse.Z, cylinder.Altitude);
            rearPartPortsideAnimation.Update(rearPartPortside);
    
                
            // 後楼側面右舷
            rearPartStarboardside.Update(rearGunHouse.Position, rearGunHouse.Angle, rearGunHouse.Z, cylinder.Altitude);
            rearPartStarboardsideAnimation.Update(rearPartStarboardside);


            // 砲管・外郭
            outerBarrel.Update(frontGunHouse.Position, frontGunHouse.Angle, frontGunHouse.Z, cylinder.Altitude);
            outerBarrelAnimation.Update(outerBarrel);
		

            // 砲管・内側
            innerBarrel.Update(outerBarrel.Position, outerBarrel.Angle, outerBarrel.Z, cylinder.Altitude);
            innerBarrelAnimation.Update(innerBarrel);

            // The charge effect follows the base location and angle, not the animated barrel
            // positions.
            chargeEffect.Update(baseLocation + new SizeF(Functions.Rotate(gunPointOffset, baseAngle)), baseAngle);
        }


        /// <summary>
        /// All sets start together; the staggering comes from the waits built in SetupAnimations.
        /// </summary>
        public void Unfold()
        {
            this.cylinderAnimation.Start();

            this.frontGunHouseAnimation.Start();
            this.rearGunHouseAnimation.Start();

            this.rearPartPortsideAnimation.Start();
            this.rearPartStarboardsideAnimation.Start();

            this.outerBarrelAnimation.Start();
            this.innerBarrelAnimation.Start();
        }

  
        public void Hit()
        {
            this.cylinder.Hit();

            this.frontGunHouse.Hit();
            this.rearGunHouse.Hit();

            this.rearPartPortside.Hit();
            this.rearPartStarboardside.Hit();

            this.outerBarrel.Hit();
            this.innerBarrel.Hit();
        }


        public void Destruct()
        {
            this.cylinder.Destroy();

            this.frontGunHouse.Destroy();
            this.rearGunHouse.Destroy();

            this.rearPartPortside.Destroy();
            this.rearPartStarboardside.Destroy();

            this.outerBarrel.Destroy();
            this.innerBarrel.Destroy();

            // Unlike Hit, Destruct also ends the charge effect.
            this.chargeEffect.Destruct();
        }


        public void Charge()
        {
            // Only the charge effect is started; no part animation is involved.
            chargeEffect.Start(90);
        }
    }
}
