/*
 * Runs a stationary enemy that repeatedly dips its head and pipes to fire one missile per cycle,
 * then dips the head alone to reload. Run loops while enabled. The shoot dip moves the head and
 * pipes down and back, launching once past halfway. launch cycles LaunchPointIndex over
 * LaunchPoints and skips pipes that are disabled. Pipes report their loss through PipeDestroied.
 * When the count reaches zero the head becomes a falling physics body, the loop stops and OnDead
 * runs.
 */
using UnityEngine;
using System.Collections;

namespace Oblerio
{
	public class MissileStation01 : Enemy {
		public Transform Head;
		public MissileStation01Pipe[] Pipes;
		public Transform[] LaunchPoints;
		public int PipeBaseHealth = 5;
		public float ReloadSpeed;
		public float ReloadAmplitude;
		public float ReloadInterval;
		public float ShootSpeed;
		public float ShootAmplitude;
		public float ShootInterval;
		/// <summary>
		/// One index serves both Pipes and LaunchPoints, so Pipes needs at least as many entries as
		/// LaunchPoints.
		/// </summary>
		private int LaunchPointIndex;
		Vector3 head_start;
		Vector3 head_reload_end;
		Vector3 head_shoot_end;
		private Coroutine coroutine;
		private int active_pipes = 4;

		protected override void Start()
		{
			base.Start();

			head_start = Head.localPosition;
			head_reload_end = Head.localPosition+Vector3.down*ReloadAmplitude;
			head_shoot_end = Head.localPosition+Vector3.down*ShootAmplitude;
		}

		public override void Activate()
		{
			base.Activate();

			foreach(var pipe in Pipes)
			{
				pipe.Restore();
			}
			active_pipes = Pipes.Length;

			var rb = Head.GetComponent<Rigidbody>();
			rb.useGravity = false;
			// Makes the head kinematic again in case a previous death left it as a falling physics
			// body.
			rb.isKinematic = true;
		}

		void OnEnable()
		{
			// Restarts the loop on each enable so only one Run is ever active.
			if( coroutine!=null ){ StopCoroutine(coroutine); }
			coroutine = StartCoroutine( Run() );
		}

		void launch()
		{
			// A destroyed or disabled pipe loses its turn, but the index still advances past it.
			if( Pipes[LaunchPointIndex]!=null && Pipes[LaunchPointIndex].enabled )
			{
				var point = LaunchPoints[LaunchPointIndex];
				var missile = PoolManager.Pool("Missile01", point.position , point.rotation ) as Missile;
			}
			
			if( LaunchPointIndex==LaunchPoints.Length-1 )
			{
				LaunchPointIndex = 0;
			}
			else
			{ 
				LaunchPointIndex++; 
			}
		}

		IEnumerator Run()
		{
			var launched = false;

			// OnEnable runs before Start, so waiting one frame lets Start record the head
			// positions before the loop uses them.
			yield return null;

			while( enabled )
			{
				Head.localPosition = head_start;
				
				foreach(var pipe in Pipes)
				{
					if( pipe!=null ){ pipe.MoveToStart(); }
				}
				
				yield return new WaitForSeconds(ShootInterval);
				
				launched = false;
				
				// With ShootSpeed 2 the dip takes about half a second down and half back up, and
				// the missile is launched when i first passes 0.5.
				for(float i = 0f ; i < 1f ; i+=Time.deltaTime*ShootSpeed )
				{
					if(i>.5f && !launched){ launched=true; launch(); }
					
					Head.localPosition = Vector3.Lerp( head_start , head_shoot_end , i );
					
					foreach(var pipe in Pipes)
					{
						if( pipe!=null ){ pipe.Lerp(i); }
					}
					yield return null;
				}
				
				for(float i = 1f ; i > 0f ; i-=Time.deltaTime*ShootSpeed)
				{
					Head.localPosition = Vector3.Lerp( head_start , head_shoot_end , i );
					foreach(var pipe in Pipes)
					{
						if( pipe!=null ){ pipe.Lerp(i); }
					}
					yield return null;
				}
				
				Head.localPosition = head_start;
				
				foreach(var pipe in Pipes)
				{
					if( pipe!=null ){ pipe.MoveToStart(); }
				}
				
				Head.localPosition = head_start;
				
				yield return new WaitForSeconds(ReloadInterval);
				
				// The reload dip moves only the head, using ReloadAmplitude and ReloadSpeed.
				for(float i = 0f ; i<1f ; i+=Time.deltaTime*ReloadSpeed )
				{
					Head.localPosition = Vector3.Lerp( head_start , head_reload_end , i );
					yield return null;
				}
				
				for(float i = 1f ; i>0f ; i-=Time.deltaTime*ReloadSpeed)
				{
					Head.localPosition = Vector3.Lerp( head_start , head_reload_end , i );
					yield return null;
				}
			}
		}

		public void PipeDestroied()
		{
			active_pipes--;
			// The falling head and OnDead happen exactly once, when the last pipe is lost.
			if( active_pipes==0 )
			{
				var rb = Head.GetComponent<Rigidbody>();
				rb.useGravity = true;
				rb.isKinematic = false;
				rb.AddTorque( Random.Range(-90f,90f) , Random.Range(-90f,90f) , Random.Range(-90f,90f) );

				// Stops Run so the loop no longer writes the head position while it falls.
				if( coroutine!=null ){ StopCoroutine( coroutine ); }

				OnDead();
			}
		}
	}
}
