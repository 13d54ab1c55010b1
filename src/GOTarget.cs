using UnityEngine;



// GO 타겟에 이 스크립트를 부착하면 기즈모가 그려집니다. 월드에 구체가 그려집니다
public class GOTarget : MonoBehaviour
{
    //For controlling the Gizmos' size
    public float gizmo_size = 0.1f;

    // Draw an orange sphere at the transform's position
    //기즈모 그리기 함수
    private void OnDrawGizmos()
    {
        //기즈모 컬러 설정 
        Gizmos.color = new Color(245.0f / 255, 107.0f / 255, 30.0f / 255, 1);
        //구형으로 그리기
        Gizmos.DrawSphere(transform.position, 0.2f * (gizmo_size / 0.1f));
    }

} // End of Class
