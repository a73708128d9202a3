using System.Collections.Generic;

namespace sample
{
    /// <summary>爆発の種類ごとのデータ</summary>
	static class BombData
	{
		/// <summary>
		/// 各爆発エフェクトで使用するスプライトパターン
		/// 炎・加算ブレンド用
		/// </summary>
		public static Dictionary<BombType, Sprite.SpritePattern> spritePattern = null;

		/// <summary>
		/// アニメーションする間隔。フレーム数で指定
		/// </summary>
		public static Dictionary<BombType, int> interval = null;

		/// <summary>
		/// 何パターンでアニメーションするか
		/// </summary>
		public static Dictionary<BombType, int> maxPattern = null;

		/// <summary>煙のスプライトパターン辞書、アルファブレンド用</summary>
		public static Dictionary<BombType, Sprite.SpritePattern> smokePattern = null;

		/// <summary>
		/// Every BombType passed to BombEffect2 needs an entry in all four dictionaries, or the
		/// constructor throws KeyNotFoundException; only small1 is registered.
		/// </summary>
		static BombData()
		{
			// 爆発関連
			spritePattern = new Dictionary<BombType, Sprite.SpritePattern>();
			// 小型爆発 1
			spritePattern.Add(BombType.small1, Sprite.Bomb);

			// Step period is interval+1 frames because of how BombEffect2 counts.
			interval = new Dictionary<BombType, int>();
			// 小型爆発 1
			interval.Add(BombType.small1, 2);

			// 使用するパターンの数
			maxPattern = new Dictionary<BombType, int>();
			// 小型爆発 1
			maxPattern.Add(BombType.small1, 15);

			// 煙関連
			smokePattern = new Dictionary<BombType, Sprite.SpritePattern>();
			// Smoke uses the same pattern count as the flame, taken from maxPattern.
			smokePattern.Add(BombType.small1, Sprite.Smoke);
		}  // static BombData()
	}  // static class BombData
}
