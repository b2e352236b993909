using UnityEngine;

// 사용하는 HUD 객체의 타입
public enum eHudType
{
	Overlay2D = 0,	// 2D 오버레이 타입
	World3D,        // 3D 월드 타입
	/// <summary>
	/// Max counts the real HUD types and sits before None, so None can mark unset without being
	/// counted.
	/// </summary>
	Max,
	None
	
}

public enum eHudBillboardType
{
	CameraLook = 0,	// 카메라를 바라보는 상태
	RotationY,		// 위 아래쪽 고정 상태 빌보드		

	/// <summary>
	/// Max is the count of billboard modes, not a usable mode.
	/// </summary>
	Max
}
