/*
 * Handles how a mid-size enemy looks. It has one body sprite, seven damage overlays that start
 * hidden, smoke emitters added as parts break, and five flames present from the start. The owner
 * passes position, angle and armor to Update every frame. Update moves all pieces together and,
 * once armor is zero or below, lowers altitude and z. DestroyPart reveals one overlay and attaches
 * its smoke, while HitOnBody and Destroy pass hit and destruction effects to the body and
 * overlays.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace sample
{
    class MidEnemy12Appearance
    {
        /// <summary>
        /// 現在表示しているボディ
        /// </summary>
        private GameObjectAppearance body;

        /// <summary>
        /// 破壊されたパーツ
        /// 添え字が小さいものほど先に破壊されたもの
        /// 最初は、全て破壊されていないので見えない
        /// </summary>
        private List<GameObjectAppearance> destroyedParts;

        /// <summary>
        /// 煙エフェクト発生器の一覧
        /// 添え字が小さいものほど先に破壊されたもの
        /// 最初は空
        /// </summary>
        private List<SmokeGenerator> smokeGenerators;

        /// <summary>
        /// 炎エフェクト発生器の一覧
        /// 最初から燃えている
        /// </summary>
        private List<FlameGenerator> flameGenerators;

        /// <summary>
        /// 高度
        /// </summary>
        public float Altitude { get; private set; }

        /// <summary>
        /// Z座標
        /// </summary>
        private float z;
        /// <summary>
        /// Z has no setter; z starts at baseZ and only Update lowers it.
        /// </summary>
        public float Z{
            get { return this.z; }
        }

        public MidEnemy12Appearance(PointF basePoint, float baseZ)
        {
            //通常時のボディ
            this.body = new GameObjectAppearance(
                new Sprite(basePoint.X, basePoint.Y, baseZ, Sprite.MidEnemy12, 0),
                new PointF(0, 0), new Angle(0), 0, 1);

            //破壊されたパーツ
            //body0(アンテナ)
            this.destroyedParts = new List<GameObjectAppearance>();
            {
                // Each overlay is built on the sprite at basePoint plus an offset from the body
                // centre. The order of additions sets the partNumber that DestroyPart takes, 0
                // through 6.
                this.destroyedParts.Add(new GameObjectAppearance(
                    new Sprite(basePoint.X, basePoint.Y, baseZ, Sprite.MidEnemy12, 14, false),
                    new PointF(+72, -32), new Angle(0), 1, 1)
                );
            }
            //body1(アンテナ)
            {
                this.destroyedParts.Add(new GameObjectAppearance(
                    new Sprite(basePoint.X, basePoint.Y, baseZ, Sprite.MidEnemy12, 12, false),
                    new PointF(+72, +33), new Angle(0), 1, 1)
                );
            }

            //body2
            {
                this.destroyedParts.Add(new GameObjectAppearance(
                    new Sprite(basePoint.X, basePoint.Y, baseZ, Sprite.MidEnemy12, 10, false),
                    new PointF(0, 0), new Angle(0), 1, 1)
                );
            }

            //body3
            {
                this.destroyedParts.Add(new GameObjectAppearance(
                    new Sprite(basePoint.X, basePoint.Y, baseZ, Sprite.MidEnemy12, 8, false),
                    new PointF(-64, +0), new Angle(0), 1, 1)
                );
            }

            //body4
            {
                this.destroyedParts.Add(new GameObjectAppearance(
                    new Sprite(basePoint.X, basePoint.Y, baseZ, Sprite.MidEnemy12, 6, false),
                    new PointF(-128, +0), new Angle(0), 1, 1)
                );
            }


            //body5(アンテナ)
            {
                this.destroyedParts.Add(new GameObjectAppearance(
                    new Sprite(basePoint.X, basePoint.Y, baseZ, Sprite.MidEnemy12, 4, false),
                    new PointF(-160, -89), new Angle(0), 1, 1)
                );
            }
            //body6(アンテナ)
            {
                this.destroyedParts.Add(new GameObjectAppearance(
                    new Sprite(basePoint.X, basePoint.Y, baseZ, Sprite.MidEnemy12, 2, false),
                    new PointF(-160, +88), new Angle(0), 1, 1)
                );
            }

            //破壊されたパーツはまだ見えないようにしておく
            this.destroyedParts.ForEach(delegate(GameObjectAppearance ap) { ap.Visible = false; });

            //煙エフェクト発生器は空にしておく
            this.smokeGenerators = new List<SmokeGenerator>();

            //炎は初期状態で5つある
            this.flameGenerators = new List<FlameGenerator>(new FlameGenerator[]{
                new FlameGenerator(new PointF(-89,-53),2,40,0.1f,0.5f),
                new FlameGenerator(new PointF(-115,-82),2,40,0.1f,0.5f),
                new FlameGenerator(new PointF(-77,81),2,40,0.1f,0.5f),
                new FlameGenerator(new PointF(47,35),2,40,0.1f,0.5f),
                new FlameGenerator(new PointF(-129,20),2,40,0.1f,0.5f),
            });

            //高度は100 (zが0で高度が100なら本来のサイズになる)
            this.Altitude = 100;
            this.z = baseZ;
        }

        /// <summary>
        /// 毎フレーム呼ぶべき処理を実行する
        /// </summary>
        public void Update(PointF basePoint, Angle baseAngle,float armor) {
            //1フレーム前にもarmor==0だったなら
            //armor==0の現在はもう破壊されているので
            //高度を毎フレーム減らす
            if (armor <= 0) {
                // Each frame with armor at or below zero drops Altitude by 0.5 and z by 0.2. After
                // 200 such frames Altitude falls from 100 to 0 and z is 40 below baseZ, and
                // nothing stops the fall there.
                Altitude -= 0.5f;
                z -= 0.2f;
            }

            // The body, overlays and smoke share one update signature. Flames take the coordinates
            // and angle in a different order and also receive armor.
            this.body.Update(basePoint, baseAngle, z, this.Altitude);
            this.destroyedParts.ForEach(delegate(GameObjectAppearance a) { a.Update(basePoint, baseAngle, z, this.Altitude); });
            this.smokeGenerators.ForEach(delegate(SmokeGenerator a) { a.Update(basePoint, baseAngle, z, this.Altitude); });
            this.flameGenerators.ForEach(delegate(FlameGenerator x) { x.Update(basePoint.X, basePoint.Y, z, baseAngle, Altitude, armor); });
        }

        /// <summary>
        /// パーツを破壊する。ボディに連動する
        /// </summary>
        public void DestroyPart(int partNumber)
        {
            // Parts 0 and 1 get two smoke emitters each and the rest get one, each placed near its
            // overlay. For example, part 0 has its overlay at (+72, -32) and smoke at (+80, -32)
            // and (+46, -36). Calling this twice with the same number keeps the overlay visible
            // but adds another set of emitters.
            this.destroyedParts[partNumber].Visible = true;

            switch (partNumber)
            {
                case 0:

                    this.smokeGenerators.Add(new SmokeGenerator(new PointF(+80, -32), 0.5f));
                    this.smokeGenerators.Add(new SmokeGenerator(new PointF(+46, -36), 0.5f));
                    break;
                case 1:
                    this.smokeGenerators.Add(new SmokeGenerator(new PointF(80, 32), 0.5f));
                    this.smokeGenerators.Add(new SmokeGenerator(new PointF(46, 36), 0.5f));

                    break;
                case 2:
                    this.smokeGenerators.Add(new SmokeGenerator(new PointF(+2, 0), 0.5f));

                    break;
                case 3:
                    this.smokeGenerators.Add(new SmokeGenerator(new PointF(-62, 0), 0.5f));

                    break;
                case 4:
                    this.smokeGenerators.Add(new SmokeGenerator(new PointF(-126, 0), 0.5f));

                    break;

                case 5:
                    this.smokeGenerators.Add(new SmokeGenerator(new PointF(-156, -86), 0.5f));

                    break;
                case 6:
                    this.smokeGenerators.Add(new SmokeGenerator(new PointF(-156, 86), 0.5f));

                    break;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// ボディにヒットのエフェクトを表示
        /// </summary>
        public void HitOnBody()
        {
            // Only the body sprite shows the hit; overlays, smoke and flames are untouched.
            this.body.Hit();
        }

        /// <summary>
        /// 破壊のエフェクトを表示
        /// </summary>
        public void Destroy()
        {
            // Smoke and flame emitters are not touched here, and they keep updating as long as
            // Update is still called.
            this.body.Destroy();
            this.destroyedParts.ForEach(delegate(GameObjectAppearance ap) { ap.Destroy(); });
        }
    }
}
