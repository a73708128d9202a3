/*
 * Boss action patterns share one mover, one weapon system and one transition callback, stored
 * statically by ActionBase.Init, which must run before any pattern's Init or Step touches them.
 * Each pattern sets the mover's destinations in Init and advances the mover once per Step call. A
 * Step result of true ends ConditionalMove and lets it report completion, while StateTransition
 * signals completion through the goToNextState callback instead.
 */
using System;

using SdlDotNet.Core;

using sample.MoveUtility;

namespace sample.Boss5.ActionPatterns {
	class ActionBase {
		/// <summary>
		/// クラス全体からアクセスするため、特殊な初期化を行っています。
		/// </summary>
		protected static AccelMoveHelper mover;
		protected static global::sample.Boss5.WeaponSystems.WeaponSystem weaponSystem;
		protected static Action goToNextState;

		/// <summary>
		/// この関数を最初に呼び出して、初期化を行います。
		/// </summary>
		/// <param name="mover">移動ヘルパー</param>
		/// <param name="weaponSystem">ボスの武器システム</param>
		/// <param name="goToNextState">フェーズに遷移するメソッド（FSMのイベント駆動）</param>
		public static void Init(AccelMoveHelper mover, global::sample.Boss5.WeaponSystems.WeaponSystem weaponSystem, Action goToNextState) {
			ActionBase.mover = mover;
			ActionBase.weaponSystem = weaponSystem;
			ActionBase.goToNextState = goToNextState;
		}
	}

	/// <summary>
	/// Moves to a single point with a 32 by 32 tolerance and one pass, then fires the transition
	/// callback once the mover reports all moves done. Step itself keeps returning false, so the
	/// callback is its only exit.
	/// </summary>
	class StateTransition : ActionBase, IActionObject {
		RandomCruiseMove dest;

		/// <summary>
		/// 状態遷移状過程の行動パターン
		/// </summary>
		/// <param name="destination">移動先の座標</param>
		public StateTransition(System.Drawing.PointF destination) {
			dest = new RandomCruiseMove(new[] { destination },
				new System.Drawing.Size(32, 32),
				new AccelMoverParameter(1f, 0.01f, 0.01f), 1);
		}

		public void Init() { mover.Destinations = dest;	}
		public bool Step() {
			mover.Update();

			if (mover.AllMoveDone)
				goToNextState.Invoke();
			return false;
		}
		public void Terminate() { }
	}

	class MoveAroundAction : ActionBase, IActionObject {
		public void Init() {
			// The int.MaxValue count keeps the mover cruising around (240, 300) with a 64-wide
			// horizontal spread while the rear block attacks on every step.
			mover.Destinations = new RandomCruiseMove(
				new System.Drawing.PointF[] { new System.Drawing.PointF(240, 300) },
				new System.Drawing.Size(64, 0),
				new AccelMoverParameter(2, 0.01f, 0.01f),
				int.MaxValue);
		}

		public bool Step() {
			mover.Update();
			weaponSystem.Rear.Attack();

			return false;
		}

		public void Terminate() { }
	}

	class ConditionalMove : ActionBase, IActionObject {
		System.Drawing.PointF destination;
		System.Drawing.Size errorRange;
		AccelMoverParameter moveParameter;
		Func<bool> checkCondition;
		public ConditionalMove(
			System.Drawing.PointF destination,
			System.Drawing.Size errorRange,
			AccelMoverParameter moveParameter,
			Func<bool> checkCondition) {
			this.destination = destination;
			this.errorRange = errorRange;
			this.moveParameter = moveParameter;
			this.checkCondition = checkCondition;
		}

		public ConditionalMove(
			System.Drawing.PointF destination,
			System.Drawing.Size errorRange,
			Func<bool> checkCondition)
			: this(
			destination,
			errorRange,
			new AccelMoverParameter(1f, 0.01f, 0.01f),
			checkCondition) {
		}

		public ConditionalMove(
			System.Drawing.PointF destination,
			Func<bool> checkCondition)
			: this(destination, new System.Drawing.Size(0, 0), checkCondition) {
		}

		/// <summary>
		/// When the condition is already false, the destinations stay as they were and the first
		/// Step returns true.
		/// </summary>
		public void Init() {
			if (!checkCondition.Invoke()) return;
			mover.Destinations = new RandomCruiseMove(new[] { destination },errorRange,moveParameter, 1);
		}

		public bool Step() {
			mover.Update();
			weaponSystem.Rear.Attack();

			return !checkCondition.Invoke() || mover.AllMoveDone; 
		}

		public void Terminate() {}
	}
}
