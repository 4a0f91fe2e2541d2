/*
 * Kicks the battle camera pivot up by a given amount when a shot starts, then Update rotates it
 * back by rotate times recover once 0.1 seconds pass.
 */
using UnityEngine;

public class CameraShakeShot : MonoBehaviour
{
	float elapsedTime = 0;
	Vector2 rotateAxisUp = Vector2.zero, rotateAxisDown = Vector2.zero;
	float intervalTime = 0.1f;

	public bool		IsShaking { get; set; }

	void Awake()
	{
	}

	void Update()
	{
		if( !IsShaking )
			return;

		elapsedTime += Time.deltaTime;
		if( elapsedTime >= intervalTime )
			StopShake();
	}

	public void StartShaking( float rotate, float recover )
	{
		// Apply the pending down rotation before the new kick.
		if( IsShaking )
			StopShake();

		Shake( rotate, recover );
	}

	void Shake( float rotate, float recover )
	{
		IsShaking = true;
		rotateAxisUp.y = rotate;
		// With rotate 2 and recover 0.5, the pivot goes up 2 and back 1.
		rotateAxisDown.y = -rotate * recover;
		elapsedTime = 0;
		BattleCamera cam = (BattleCamera)CameraManager.instance.battleCamera;
		cam.RotatePivotByShot( rotateAxisUp );
	}

	public void StopShake()
	{
		IsShaking = false;
		BattleCamera cam = (BattleCamera)CameraManager.instance.battleCamera;
		cam.RotatePivotByShot( rotateAxisDown );
	}
}
