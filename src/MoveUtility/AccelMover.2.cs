/*
 * AccelMoverParameter bundles a maximum speed, an acceleration rate and a stopping deceleration.
 * LinearSmoothMover uses them to move a point toward a destination. BeginMoveTo must be called to
 * set a target; after that, each Move call speeds up toward the maximum and caps speed by the
 * remaining phase, so the point slows as the phase nears 1. Done becomes true when the phase
 * reaches 1, or when the phase is non-negative and speed has fallen to 0. Cancel forces that
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using SdlDotNet.Graphics;
using Tao.OpenGl;
using SdlDotNet.Audio;

namespace sample.MoveUtility
{	
	// 速度パラメータ
	[Serializable]
	internal class AccelMoverParameter
	{
		public readonly float MaxSpeed;
		public readonly float MoveAccel;
		public readonly float StopAccel;
		
		public AccelMoverParameter(float maxSpeed, float moveAccel, float stopAccel)
		{
			this.MaxSpeed = maxSpeed;
			this.MoveAccel = moveAccel;
			this.StopAccel = stopAccel;
		}
	}
	
	// 直線補間の移動クラス
	internal class LinearSmoothMover
	{
		PointF mCurrentLocation;
		float mSpeed;
		
		PointF mDestination;
		PointF mDirection;
		float mPhase;
		float mOneOverDivided;
		
		AccelMoverParameter mMoveParameter;
		
		public PointF Location{
			get { return mCurrentLocation; }
		}
		public Angle Direction{
			get {
				// Once finished, the mover reports a fixed 270 degrees instead of an angle from a
				// zero-length direction.
				if(Done){
					return new Angle(270f);
				}else{
					return new Angle(Functions.Atan(mDirection));
				}
			}
		}
		public bool Done{
			get { return mPhase >= 0f && mSpeed == 0f || mPhase == 1f; }
		}
		public void Move()
		{
			const float eps = 0.0001f;
			float moveSpeed;
			
			// Stopping deceleration applies only once the phase is non-negative. A move started
			// while already in motion has a negative phase, so during that phase it keeps
			// accelerating without braking.
			if(mPhase >= 0f && (mSpeed -= mMoveParameter.StopAccel) <= 0f){
				mSpeed = 0f;
			}
			if(mSpeed < mMoveParameter.MaxSpeed)
				mSpeed += mMoveParameter.MoveAccel;
			else
				mSpeed = mMoveParameter.MaxSpeed;
			
			if(mDestination.X-mCurrentLocation.X < 0f && mDirection.X > 0f ||
				mDestination.X-mCurrentLocation.X > 0f && mDirection.X < 0f){
				mDestination.X -= mCurrentLocation.X;
				mCurrentLocation.X = 0f;
			}
			if(mDestination.Y-mCurrentLocation.Y < 0f && mDirection.Y > 0f ||
				mDestination.Y-mCurrentLocation.Y > 0f && mDirection.Y < 0f){
				mDestination.Y -= mCurrentLocation.Y;
				mCurrentLocation.Y = 0f;
			}
			
			moveSpeed = mSpeed;
			
			// Stepping runs while either axis is more than eps away, so a target level with the
			// current point on one axis is still travelled to along the other.
			if(Math.Abs(mDestination.X-mCurrentLocation.X) > eps ||
			   Math.Abs(mDestination.Y-mCurrentLocation.Y) > eps){
				while(Functions.IsPLessQ(new PointF(mCurrentLocation.X+mDirection.X*moveSpeed, mCurrentLocation.Y+mDirection.Y*moveSpeed), new PointF(mCurrentLocation.X+mDirection.X, mCurrentLocation.Y+mDirection.Y), mDestination, eps)
				      && (Math.Abs(mDestination.X-mCurrentLocation.X) > eps || Math.Abs(mDestination.Y-mCurrentLocation.Y) > eps)){
					// mOneOverDivided stays fixed from BeginMoveTo, so the recomputed direction
					// shrinks in proportion to the remaining distance; halfway there, it is half
					// its original length.
					mDirection.X = (mDestination.X-mCurrentLocation.X)*mOneOverDivided;
					mDirection.Y = (mDestination.Y-mCurrentLocation.Y)*mOneOverDivided;
					// The step divides by the sum of the absolute X and Y distances.
					mPhase += 1f/(Math.Abs(mDestination.X-mCurrentLocation.X)+Math.Abs(mDestination.Y-mCurrentLocation.Y));
					mPhase = Math.Min(1f, mPhase);
					// Speed is capped by the remaining phase. For example, at phase 0.75 with
					// MaxSpeed 2, speed cannot exceed 0.5.
					if(mSpeed > (1f-mPhase)*mMoveParameter.MaxSpeed)
						mSpeed = (1f-mPhase)*mMoveParameter.MaxSpeed;
					if(mSpeed < moveSpeed)
						moveSpeed = mSpeed;
				}
			}else{
				// Within eps on both axes the move is complete, so the phase is forced to 1 and no
				// step is taken.
				mPhase = 1f;
				moveSpeed = 0f;
			}
			
			mCurrentLocation.X += mDirection.X*moveSpeed;
			mCurrentLocation.Y += mDirection.Y*moveSpeed;
		}
		
		public void BeginMoveTo(PointF destination)
		{
			mDestination = destination;
			// Direction is scaled by 1/(|dx|+|dy|), not by the vector length; e.g. dx=30, dy=-10
			// gives direction (0.75, -0.25).
			mOneOverDivided = 1/(Math.Abs(mDestination.X-mCurrentLocation.X)+Math.Abs(mDestination.Y-mCurrentLocation.Y));
			mDirection.X = (mDestination.X-mCurrentLocation.X)*mOneOverDivided;
			mDirection.Y = (mDestination.Y-mCurrentLocation.Y)*mOneOverDivided;
			// The phase starts at -speed/MoveAccel. From rest this gives 0; at speed 1 with
			// MoveAccel 0.1 it gives -10.
			mPhase =  -mSpeed / mMoveParameter.MoveAccel;
		}
		
		public void BeginMoveToWithNewParameter(AccelMoverParameter newParam, PointF destination)
		{
			// The parameter must be replaced before BeginMoveTo, because the starting phase is
			// computed from the new MoveAccel.
			mMoveParameter = newParam;
			BeginMoveTo(destination);
		}
		
		public void BeginMoveToWithNewParameter(AccelMoverParameter newParam, PointF current, PointF destination)
		{
			// This moves the point to the given location without motion, and the new move then
			// starts from there.
			mCurrentLocation = current;
			BeginMoveToWithNewParameter(newParam, destination);
		}
		
		public void Cancel()
		{
			mPhase = 1f;
		}
		
		public LinearSmoothMover(AccelMoverParameter param, PointF initialLocation)
		{
			mMoveParameter = param;
			mCurrentLocation = initialLocation;
			mDestination = mCurrentLocation;
			mSpeed = 0f;
			// A phase of 1 makes a new mover report Done until BeginMoveTo is called.
			mPhase = 1f;
		}
	}
}
