using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Diagnostics;
using sample.Scenes;
using static sample.sample;

namespace sample
{
    class MyShip : GameObject
    {
        public int Level { 
			get {
				return level;
			} 
			set {
				if (value < 0) {
					level = 0;
					return;
				}
				level = value;
				if (level > MAX_LEVEL)
					level = MAX_LEVEL;
				if (level + laserLevel > MAX_TOTAL_LEVEL)
					L_Level = MAX_TOTAL_LEVEL - level;
				}
		}

		private float roll = 3.0f;
        private int level = 1;
        private int[] maxBullets    = {0, 8, 12, 16, 20, 28, 36, 44, 60};
        private int[] fireBullets   = {0, 2, 3,  4,  5,   7,  9, 11, 15};
        private const float MAXPATTERN = 6;
        private Sprite sprite;
        private bool move_flag;
		private const float MOVE_SPEED = 3.5f;
        private const int FIRE_INTERVAL = 3;
        private const int LASER_INTERVAL = 20;
        
        private int fireWait, laserWait;
        private int bulletsNum;
        private readonly float[] fPowers = new float[9];
        private struct FireParameter {
            public float dx,dy,angle,power;
            public FireParameter(float dx, float dy, float angle, float power) {
                this.dx = dx;
                this.dy = dy;
                this.angle = angle;
                this.power = power;
            }
        }
        private FireParameter[][] fParametes;
        private int lasersNum;

        private int laserLevel = 1;
        private int[] maxLasers = { 0, 2, 4, 6, 8, 12, 14, 16, 24 };
        private readonly float[] lPowers = new float[9];
        private FireParameter[][] lParameters;

        private int bomber = 3;

        public int L_Level {
            get { return laserLevel; }
            set {
                if (value < 0) {
                    laserLevel = 0;
                    return;
                }
                laserLevel = value;
                if (laserLevel > MAX_L_LEVEL)
                    laserLevel = MAX_L_LEVEL;
                if (level + laserLevel > MAX_TOTAL_LEVEL)
                    Level = MAX_TOTAL_LEVEL - laserLevel;
            }
        }
        public int Bomb {
            get { return bomber; }
            set {
                if (value > MAXBOMB) {
                    bomber = MAXBOMB;
                    GameVariables.addScore(200000);
                    new MovableBlinkText(x, y, 0, 1, "200000pts", Align.center,
                        Color.Yellow, Color.White, 1f, 2f, 90, 2);
                } else {
                    bomber = value;
                }
            }
        }
        private const int MAX_LEVEL = 8;
        private const int MAX_TOTAL_LEVEL = 8;
        private const int MAX_L_LEVEL = 8;
        private int MAXBOMB = 7;

        private colRectangle colRect;
        private int counter;

        private float vx;
        private float vy;
        private float ax;
        private float ay;

        private const int COL_WIDTH = 16;
        private const int COL_HEIGHT = 20;
        
        private static MyShip currentShip;
        public static bool isExist = false;
        public static PointF point;
        private static int left;
        public static int Left
        {
            get { return MyShip.left; }
            set { MyShip.left = value; }
        }
        public static bool isGameOver;
        public static int bombTime = 0;
        
        public static int GunLevel
        {
            get {
                if (!isExist)
                    return 1;
                return currentShip.Level;
            }
            set
            {
                if (isExist)
                    currentShip.Level = value;
            }
        }
        public static int LaserLevel {
            get {
                if (!isExist)
                    return 1;
                return currentShip.L_Level;
            }
            set {
                if (isExist)
                    currentShip.L_Level = value;
            }
        }
        public static int TotalLevel { get { return GunLevel + LaserLevel; } }
        public static int BombNum {
            get {
                if (!isExist)
                    return 0;
                return currentShip.Bomb;
            }
            set {
                if (isExist)
                    currentShip.Bomb = value;
            }
        }
        public static MyShip PlayerShip {
            get {
                if (isExist)
                    return currentShip;
                return null;
            }
        }

        public MyShip(int priority, int delay, float x, float y)
            : base(priority, delay)
        {
            sprite = new Sprite(x, y, 50, Sprite.MyShip, 3);
            action = TakeOff;

            vx = 0.0f;
            vy = +10.0f;
            ax = 0.0f;
            ay = -0.2f;
            counter = 90;
            
            onDraw = Blink;
            afterDraw = AfterDraw;

            this.x = x;
            this.y = y;
            colRect = new colRectangle(new RectangleF(0, 0, COL_WIDTH, COL_HEIGHT));
            colRect.CenterX = x;
            colRect.CenterY = y;
            for (int i = 0; i < 9; i++) {
                fPowers[i] = (float)Math.Pow(Math.Pow(1.8, 1/7.0), (i-1));
                lPowers[i] = 200.0f / 30.0f * (float)Math.Pow(Math.Pow(1.2, 1 / 7.0), (i-1));
            }
            fParametes = new FireParameter[][] {
                new FireParameter[]{},
                new FireParameter[]{new FireParameter(-12, 8, 90, fPowers[1]/2), new FireParameter(12, 8, 90, fPowers[1]/2)},
                new FireParameter[]{new FireParameter(-16, 8, 90, fPowers[2]/3), new FireParameter(16, 8, 90, fPowers[2] / 3), new FireParameter(0, 16, 90, fPowers[2] / 3)},
                new FireParameter[]{new FireParameter(-20, 8, 90, fPowers[3]/4), new FireParameter(20, 8, 90, fPowers[3] / 4), new FireParameter(-10, 16, 90, fPowers[3] / 4), new FireParameter(10, 16, 90, fPowers[3] / 4)},
                new FireParameter[]{new FireParameter(-20, 8, 90, fPowers[4]/5), new FireParameter(20, 8, 90, fPowers[4] / 5), new FireParameter(-10, 16, 90, fPowers[4] / 5), new FireParameter(10, 16, 90, fPowers[4] / 5), new FireParameter(0, 16, 90, fPowers[4] / 5)},
                new FireParameter[]{new FireParameter(-20, 8, 90, fPowers[4]/5), new FireParameter(20, 8, 90, fPowers[4] / 5), new FireParameter(-10, 16, 90, fPowers[4] / 5), new FireParameter(10, 16, 90, fPowers[4] / 5), new FireParameter(0, 16, 90, fPowers[4] / 5), new FireParameter(-10, 12, 96, (fPowers[5]-fPowers[4]) / 2), new FireParameter(10, 12, 84, (fPowers[5] - fPowers[4]) / 2)},
                new FireParameter[]{new FireParameter(-20, 8, 90, fPowers[4]/5), new FireParameter(20, 8, 90, fPowers[4] / 5), new FireParameter(-10, 16, 90, fPowers[4] / 5), new FireParameter(10, 16, 90, fPowers[4] / 5), new FireParameter(0, 16, 90, fPowers[4] / 5), new FireParameter(-10, 16, 96, (fPowers[6]-fPowers[4]) / 4), new FireParameter(10, 16, 84, (fPowers[6] - fPowers[4]) / 4), new FireParameter(-22, 12, 96, (fPowers[6] - fPowers[4]) / 4), new FireParameter(22, 12, 84, (fPowers[6] - fPowers[4]) / 4)},
                new FireParameter[]{new FireParameter(-20, 8, 90, fPowers[4]/5), new FireParameter(20, 8, 90, fPowers[4] / 5), new FireParameter(-10, 16, 90, fPowers[4] / 5), new FireParameter(10, 16, 90, fPowers[4] / 5), new FireParameter(0, 16, 90, fPowers[4] / 5), new FireParameter(-10, 16, 96, (fPowers[7]-fPowers[4]) / 6), new FireParameter(10, 16, 84, (fPowers[7]-fPowers[4]) / 6), new FireParameter(-22, 12, 96, (fPowers[7]-fPowers[4]) / 6), new FireParameter(22, 12, 84, (fPowers[7]-fPowers[4]) / 6), new FireParameter(-24, 8, 99, (fPowers[7]-fPowers[4]) / 6), new FireParameter(24, 8, 81, (fPowers[7]-fPowers[4]) / 6)},
                new FireParameter[]{new FireParameter(-20, 8, 90, fPowers[4]/5), new FireParameter(20, 8, 90, fPowers[4] / 5), new FireParameter(-10, 16, 90, fPowers[4] / 5), new FireParameter(10, 16, 90, fPowers[4] / 5), new FireParameter(0, 16, 90, fPowers[4] / 5), new FireParameter(-10, 16, 96, (fPowers[8]-fPowers[4] + fPowers[1])/10), new FireParameter(10, 16, 84, (fPowers[8]-fPowers[4] + fPowers[1]) / 10), new FireParameter(-22, 12, 96, (fPowers[8]-fPowers[4] + fPowers[1])/10), new FireParameter(22, 12, 84, (fPowers[8]-fPowers[4] + fPowers[1])/10), new FireParameter(-24, 8, 99, (fPowers[8]-fPowers[4] + fPowers[1])/10), new FireParameter(24, 8, 81, (fPowers[8]-fPowers[4] + fPowers[1])/10), new FireParameter(-32, 4, 99, (fPowers[8]-fPowers[4] + fPowers[1])/10), new FireParameter(32, 4, 81, (fPowers[8]-fPowers[4] + fPowers[1])/10), new FireParameter(-34, 0, 90, (fPowers[8]-fPowers[4] + fPowers[1])/10), new FireParameter(34, 0, 90, (fPowers[8]-fPowers[4] + fPowers[1])/10)},
            };
            for (int j = 0; j < fParametes.Length; j++) {
                float powerSum = 0;
                for (int k = 0; k < fParametes[j].Length; k++ ) {
                    powerSum += fParametes[j][k].power;           
                }
            }
            lParameters = new FireParameter[][] {
                new FireParameter[]{},
                new FireParameter[]{new FireParameter(0, -30, 0, lPowers[1])},
                new FireParameter[]{new FireParameter(-20, -30, -15, lPowers[2] / 2), new FireParameter(20, -30, 15, lPowers[2] / 2)},
                new FireParameter[]{new FireParameter(-20, -30, -15, lPowers[3] / 3), new FireParameter(20, -30, 15, lPowers[3] / 3), new FireParameter(0, -40, 0, lPowers[3] / 3)},
                new FireParameter[]{new FireParameter(-15, -30, -15, lPowers[4] / 4), new FireParameter(15, -30, 15, lPowers[4] / 4), new FireParameter(-20, -25, -30, lPowers[4] / 4), new FireParameter(20, -25, 30, lPowers[4] / 4)},
                new FireParameter[]{new FireParameter(-15, -30, -15, lPowers[5] / 6), new FireParameter(15, -30, 15, lPowers[5] / 6), new FireParameter(-20, -25, -30, lPowers[5] / 6), new FireParameter(20, -25, 30, lPowers[5] / 6), new FireParameter(-25, -20, -45, lPowers[5] / 6), new FireParameter(25, -20, 45, lPowers[5] / 6)},
                new FireParameter[]{new FireParameter(-15, -30, -15, lPowers[6] / 7), new FireParameter(15, -30, 15, lPowers[6] / 7), new FireParameter(-20, -25, -30, lPowers[6] / 7), new FireParameter(20, -25, 30, lPowers[6] / 7), new FireParameter(-25, -20, -45, lPowers[6] / 7), new FireParameter(25, -20, 45, lPowers[6] / 7), new FireParameter(0, -40, 0, lPowers[6] / 7)},
                new FireParameter[]{new FireParameter(-15, -30, -15, lPowers[7] / 8), new FireParameter(15, -30, 15, lPowers[7] / 8), new FireParameter(-20, -25, -30, lPowers[7] / 8), new FireParameter(20, -25, 30, lPowers[7] / 8), new FireParameter(-25, -20, -45, lPowers[7] / 8), new FireParameter(25, -20, 45, lPowers[7] / 8), new FireParameter(-30, -10, -60, lPowers[7] / 8), new FireParameter(30, -10, 60, lPowers[7] / 8)},
                new FireParameter[]{new FireParameter(-12, 8, -180, lPowers[8] / 2.4f), new FireParameter(12, 8, 180, lPowers[8] / 2.4f), new FireParameter(-15, -30, -15, lPowers[8] / 10), new FireParameter(15, -30, 15, lPowers[8] / 10), new FireParameter(-20, -25, -30, lPowers[8] / 10), new FireParameter(20, -25, 30, lPowers[8] / 10), new FireParameter(-25, -20, -45, lPowers[8] / 10), new FireParameter(25, -20, 45, lPowers[8] / 10), new FireParameter(-30, -10, -60, lPowers[8] / 10), new FireParameter(30, -10, 60, lPowers[8] / 10), new FireParameter(-32, -5, -75, lPowers[8] / 10), new FireParameter(32, -5, 75, lPowers[8] / 10)}
            };
            Left--;
            isExist = true;
            point.X = x;
            point.Y = y;
            currentShip = this;
            GunLevel = 1;
            LaserLevel = 1;
            BombNum = 3;
        }

        private void TakeOff()
        {
            if (counter > 0)
            {
                x += vx;
                y += vy;
                vx += ax;
                vy += ay;
                counter--;
            }
            else
            {
                counter = 120;
                action = InvincibleAction;
            }
            if (bombTime > 0)
                bombTime--;
        }

        private void InvincibleAction()
        {
            if (counter > 0)
            {
                Move();
                Fire();
                FireLaser();
                Bomber();
                UpdateCollision();
                counter--;
            }
            else
            {
                action = FrameAction;
                onDraw = UpdateSprite;
                sprite.Visible = true;
            }
        }

        private void Blink()
        {
            UpdateSprite();
            sprite.Visible = !sprite.Visible;
        }
        [Conditional("INVINCIBLE")]
        public void ToggleInvincible()
        {
            if (counter == 0)
                TransitToInvincibleMode(int.MaxValue);
            else
            {
                action = FrameAction;
                onDraw = UpdateSprite;
                sprite.Visible = true;
                counter = 0;
            }
        }

        private void TransitToInvincibleMode(int period)
        {
            if (counter < period)
                counter = period;
            action = InvincibleAction;
            onDraw = Blink;
        }

        private void FrameAction()
        {
            Move();
            Fire();
            FireLaser();
            Bomber();

            CheckCollision();

            GameVariables.RankManager.increaseFrameCount();
        }

        private void Move()
        {
            move_flag = false;
            if (Input.inputState.prsLeft) {
                if (x > 10)
                    x -= MOVE_SPEED;
                if (roll < MAXPATTERN)
					roll += 0.2f;
				move_flag = true;
            } else if (Input.inputState.prsRight) {
                if (x < 470)
                    x += MOVE_SPEED;
                if (roll > 0)
                    roll -= 0.2f;
                move_flag = true;
            }

            if (Input.inputState.prsUp) {
                if (y < 470)
                    y += MOVE_SPEED;
            }
            if (Input.inputState.prsDown) {
                if (y > 24)
                    y -= MOVE_SPEED;
            }
            
            if (!move_flag) {
                if (roll > 3)
                    roll -= 0.2f;
                if (roll < 3)
                    roll += 0.2f;
            }
            point.X = x;
            point.Y = y;
            adjustClipping();
        }

        private void GameClearMove()
        {
            if (roll > 3)
                roll -= 0.2f;
            if (roll < 3)
                roll += 0.2f;
            if(y<700)
                y += 8;
        }

        public void TransitToGameClearMove()
        {
            action = GameClearMove;
        }

        private void adjustClipping()
        {
            int dst = 60 + (int)((x-240) / 144 * ((480 - clipped.Width) / 2));
            if (Math.Abs(clipped.X - dst) > 1)
                clipped.X -= (int)((clipped.X - dst) * 0.25f);
            else
                clipped.X = dst;
            if (clipped.X < 0)
                clipped.X = 0;
            else if (clipped.X > 120)
                clipped.X = 120;
        }

        private void Fire()
        {
            if (Input.inputState.presentButton[0]) {
                if (fireWait == 0) {
                    if (GunLevel > 0) {
                        if (bulletsNum <= maxBullets[level] - fireBullets[level]) {
                            for (int i = 0; i < fParametes[level].Length; i++) {
                                MyBullet bullet = new MyBullet(100, 0, x + fParametes[level][i].dx, y + fParametes[level][i].dy, fParametes[level][i].angle, fParametes[level][i].power, (i < 5));
                                bullet.deadEvent += new deadEventHandler(onBulletDie);
                                bulletsNum++;
                                FireEffect fe = new FireEffect(200, 0, x + fParametes[level][i].dx, y + fParametes[level][i].dy, fParametes[level][i].angle);
                            }
                            fireWait = FIRE_INTERVAL;
                            SoundManager.PlaySE(SoundManager.SEType.MyShot1);
                        }
                    }
                }
            }
            if (fireWait > 0)
                fireWait--;
        }

        public void onBulletDie(GameObject sender, EventArgs e)
        {
            bulletsNum--;
        }

        private void FireLaser()
        {
            if (laserLevel > 0) {
                if (Input.inputState.presentButton[0]) {
                    if (laserWait == 0) {
                        if (lasersNum <= maxLasers[laserLevel] - lParameters[laserLevel].Length) {
                            List<SortContainer<HomingTargetSortingKey, Enemy>> targetCandidates = null;
                            Queue<Enemy> strongTargetCandidates = null;
                            targetCandidates = new List<SortContainer<HomingTargetSortingKey, Enemy>>();
#if DEBUG
                            if (Enemy.enemies.Count < 64) {
#endif
                            foreach (Enemy ene in Enemy.enemies) {
                                if (ene is EnemyBullet)
                                    continue;
                                if (!ene.isFrameIn())
                                    continue;
								if (!ene.lockable)
									continue;
                                targetCandidates.Add(new SortContainer<HomingTargetSortingKey, Enemy>(new HomingTargetSortingKey(
                                    (ene.x - x) * (ene.x - x) + (ene.y - y) * (ene.y - y),ene.Id), ene));
                            }
#if DEBUG
                            } else {
                                for (int i = 0; i < 32; i++) {
                                    Enemy ene = Enemy.enemies.ElementAt(Functions.rand(Enemy.enemies.Count));
                                    if (ene is EnemyBullet)
                                        continue;
                                    if (!ene.isFrameIn())
                                        continue;
									if (!ene.lockable)
										continue;
                                    targetCandidates.Add(new SortContainer<HomingTargetSortingKey, Enemy>(new HomingTargetSortingKey(
                                    (ene.x - x) * (ene.x - x) + (ene.y - y) * (ene.y - y), ene.Id), ene));
                                }
                            }
#endif
                            targetCandidates.Sort();
                            strongTargetCandidates = new Queue<Enemy>();
                            {
                                int i = 0;
                                foreach (SortContainer<HomingTargetSortingKey, Enemy> ene in targetCandidates) {
                                    if (i < lParameters[laserLevel].Length) {
                                        HomingLaser laser = new HomingLaser(100, 0, x + lParameters[laserLevel][i].dx, y + lParameters[laserLevel][i].dy, 270 + lParameters[laserLevel][i].angle, ene.v2, new PointF(), lParameters[laserLevel][i].power, laserLevel-1);
                                        laser.deadEvent += new GameObject.deadEventHandler(onLaserDie);
                                        if (ene.v2.armor - lParameters[laserLevel][i].power > 0) {
                                            strongTargetCandidates.Enqueue(ene.v2);
                                        }
                                        i++;
                                    } else
                                        break;
                                }
                            if (strongTargetCandidates.Count > 0) {
                                Enemy ene = strongTargetCandidates.Dequeue();
                                float armorCount;
                                while (ene != null) {
                                    armorCount = ene.armor;
                                    for (; i < lParameters[laserLevel].Length && armorCount>0; i++) {
                                        HomingLaser laser = new HomingLaser(100, 0, x + lParameters[laserLevel][i].dx, y + lParameters[laserLevel][i].dy, 270 + lParameters[laserLevel][i].angle, ene, new PointF(), lParameters[laserLevel][i].power, laserLevel-1);
                                        laser.deadEvent += new deadEventHandler(onLaserDie);
                                        armorCount -= lParameters[laserLevel][i].power;
                                    }
                                    ene = strongTargetCandidates.Count > 0 ? strongTargetCandidates.Dequeue() : null;
                                }
                            }
                            // きめられた数の自機光線を射出できるようになるまで撃つ
                            while (i < lParameters[laserLevel].Length) {
	                            {
	                                new HomingLaser(100, 0, x + lParameters[laserLevel][i].dx, y + lParameters[laserLevel][i].dy, 270 + lParameters[laserLevel][i].angle, null, new PointF(Functions.rand(clipped.Width), 680), lParameters[laserLevel][i].power, laserLevel-1).deadEvent += new deadEventHandler(onLaserDie);
	                                i++;
	                            }
                            }
                            laserWait = LASER_INTERVAL;
                            lasersNum += lParameters[laserLevel].Length;
                            SoundManager.PlaySE(SoundManager.SEType.MyLaser1);
                            }
                        }
                    }
                }
            }
            if (laserWait > 0)
                laserWait--;
        }

        public void onLaserDie(GameObject sender, EventArgs e) {
            lasersNum--;
        }

        private void Bomber()
        {
            if (Input.inputState.presentButton[1] && bomber > 0 && bombTime == 0) {
                shootBomb();
            } else {
                if (bombTime > 0) {
                    bombTime--;
                }
            }
        }

        private void shootBomb()
        {
            BombNum--;
            TransitToInvincibleMode(10);
            LightningBomb lbomb = new LightningBomb(priority-1, 0, x, y);
            bombTime = LightningBomb.BOMBTIME;
        }

        private void CheckCollision()
        {
            UpdateCollision();
            foreach (Enemy ene in Enemy.enemies) {
                if ( ene.isCollisioned(colRect) != ColType.NotCollisioned) {
                    if (GameVariables.AutoBomb && BombNum>0 && bombTime==0) {
                        shootBomb();
                    }else if (bombTime > 0 && ene.IsBullet) {
                    } else {
                        Destroy();
                        break;
                    }
                }
            }
        }

        private void Destroy()
        {
            Die();
            Random random = new Random();
            for (int i = 0; i < 32; i++) {
                float speed = (float)random.NextDouble() * 1.5f + 0.5f;
                float r = 2.0f + (float)random.NextDouble() * 4.0f;
                float vx = r * Functions.Cos(i * 60 / (32 - 1) + 240);
                float vy = r * Functions.Sin(i * 60 / (32 - 1) + 240);
                BombEffect2 bef = new BombEffect2(0, x, y, vx, vy, speed, 0.91f, BombType.small1);
            }
            for (int i = 0; i < 36; i++) {
                new MyShipShard(MyShip.point, new Angle(i*10));
            }
            SoundManager.PlaySE(SoundManager.SEType.Middle02);
            if (level + laserLevel > 3)
            {
                for (int i = 0; i < level + laserLevel - 3; i++)
                    new PowerUpItem(i * 20, 240 + (x - 240) * 0.9f, 240 + (y - 240) * 0.9f);
            } else if (level+laserLevel == 3) {
                new PowerUpItem(0, x, y);
            }
            if (Left > 0) {
                MyShip player = new MyShip(50, 64, 240, -30);
                GameVariables.RankManager.increaseDeadCount();
            }
            else {
                isGameOver = true;
                if (GameVariables.IsContinueAllowed) {
                    new Continue();
                } else {
                    GameOver gameOverController = new GameOver(120);
                }
            }
        }

        protected override void Die()
        {
            deadFlag = true;
            sprite.Dispose();
            isExist = false;
        }

        private void UpdateCollision()
        {
            colRect.CenterX = x;
            colRect.CenterY = y-10;
        }

        private void UpdateSprite()
        {
            sprite.X = x;
            sprite.Y = y;
            sprite.pattern = (int)roll;
        }

        private void AfterDraw()
        {
        }

        [Conditional("DEBUG")]
        private void DrawRect()
        {
            Sprite.DrawRect(colRect.Rect, Color.White);
        }

        private class HomingTargetSortingKey : IComparable<HomingTargetSortingKey>
        {
            float dist;
            long id;

            public HomingTargetSortingKey(float dist, long id)
            {
                this.dist = dist;
                this.id = id;
            }

            public int CompareTo(HomingTargetSortingKey other)
            {
                int r = dist < other.dist ? -1 : (dist > other.dist ? 1 : 0);
                if (r == 0) {
                    r = id < other.id ? -1 : (id > other.id ? 1 : 0);
                }
                return r;
            }
        }

        public static void Init()
        {
            point = new PointF(0, 0);
            isExist = false;
            isGameOver = false;
            Left = 3;
        }

        public static void Extend()
        {
            MyShip.Left++;
            new MovableBlinkText(MyShip.point.X, MyShip.point.Y, 0, 1, "EXTENDED!", Align.center, Color.White, Color.Blue, 1, 1, 60, 1);
        }

        public static bool isCollisioned(Collision c)
        {
            return (isExist && c.isCollisioned(currentShip.colRect));
        }
    }
}
