using UnityEngine;

public class ItemRendererBehaviour : MonoBehaviour
{
		// 아이템 카메라
		public Camera camera;
		// 아이템 라이트
		public Light light;
		// 아이템
		
		public GameObject item { get; private set; }
		// 아이템 루트
		private GameObject itemNode;

		/// <summary>
		/// Builds the item root under this transform and hides the camera and light until an item
		/// is rendered.
		/// </summary>
		private void Awake()
		{
				item = null;

				// 아이템 루트 생성
				itemNode = new GameObject("item node");
				itemNode.transform.parent = transform;
				itemNode.transform.localPosition = Vector3.zero;
				itemNode.transform.localRotation = Quaternion.identity;
				itemNode.transform.localScale = Vector3.one;

				// 숨겨놓기
				if (camera != null) {
						camera.gameObject.SetActive(false);
				}
				if (light != null) {
						light.gameObject.SetActive(false);
				}
		}

		/// <summary>
		/// 아이템 렌더링. 지금 들고있는 아이템을 화면에 출력한다
		/// </summary>
		/// <param name="id">db에 등록되어있는 아이템의 id</param>
		public void RenderItem(int id)
		{
				// 이전에 물건이 있으면
				if (item != null) {
						// 없앤다
						DestroyImmediate(item);
						item = null;
				}

				// 출력할 아이템의 정보 가져옴
				ItemInfo itemInfo = Global.itemManager.GetItemInfo(id);
				// The previous item is already destroyed, so an unknown id shows nothing, and the
				// camera and light keep their current state.
				if (itemInfo == null) {
						return;
				}

				// 리소스 폴더 명
				string resourcePath = "Prefabs/Items/" + itemInfo.mesh;

				// 리소스 찾기
				GameObject resource = (GameObject)Resources.Load(resourcePath);
				if (resource == null) {
						return;
				}

				// 리소스 생성
				GameObject obj = GameObject.Instantiate(resource);
				if (obj == null)
						return;

				// 가져온 리소스가 화면에 적당하게 보이도록 크기 조절
				float scale = 1f;
				// 가져온 리소스의 렌더러
				Renderer renderer = obj.GetComponentInChildren<Renderer>();
				if (renderer != null) {
						// 렌더링할 메쉬의 넓이
						float len = Mathf.Sqrt(renderer.bounds.size.x * renderer.bounds.size.x +
								                           renderer.bounds.size.y * renderer.bounds.size.y +
								                           renderer.bounds.size.z * renderer.bounds.size.z);
						// Fits the bounds diagonal to 0.35. A 1×1×1 mesh has a diagonal of about
						// 1.732, giving a scale of about 0.202.
						scale = 0.35f / len; // 화면에 보이도록 result로 나누어서 임의 조절
				}

				// 임의 조정
				itemNode.transform.localPosition = Vector3.zero;
				// Reset before parenting and placing, so an earlier Rotate or the shrink below
				// doesn't skew the new item.
				itemNode.transform.localRotation = Quaternion.identity;
				itemNode.transform.localScale = Vector3.one;

				// 출력할 아이템의 부모를 item node로 설정
				obj.transform.parent = itemNode.transform;
				// 출력할 아이템의 위치 설정
				obj.transform.position = transform.position + transform.TransformDirection(resource.transform.localPosition);
				//출력할 아이템의 방향 설정
				obj.transform.rotation = transform.rotation * resource.transform.localRotation;
				
                //리소스 스케일 조정
                obj.transform.localScale = new Vector3(scale, scale, scale);

                //아이템 노드의 크기 및 방향 지정
                itemNode.transform.localScale = Vector3.one * 0.85f;
                // Starts at 0.85 scale with a 30° yaw. Update eases the scale back to 1.
                itemNode.transform.localRotation = Quaternion.Euler(0.0f, 30.0f, 0.0f);

                item = obj;

                // 보이도록 설정
				if (camera != null)
				{
						camera.gameObject.SetActive(true);
				}
				if (light != null)
				{
						light.gameObject.SetActive(true);
				}
		}

    //아이템 초기화
    public void Clear() {
        if (item != null) {
            // Unlike RenderItem, this uses a deferred Destroy.
            Destroy(item);
            item = null;
        }

        if (camera != null) {
            camera.gameObject.SetActive(false);
        }

        if (light != null) {
            light.gameObject.SetActive(false);
        }
    }

    //업데이트
    void Update() {
        // Uses unscaled time, so the ease continues while Time.timeScale is 0. At 60 fps it closes
        // about 13% of the gap each frame.
        itemNode.transform.localScale = Vector3.Lerp(itemNode.transform.localScale, Vector3.one, Time.unscaledDeltaTime * 8.0f);
    }

    //아이템 회전
    public void Rotate(float hor, float ver, float rol) {
        if (item == null)
            return;

        // ver is the pitch about X, hor the yaw about Y, and rol the roll about Z. Pre-multiplying
        // applies them in world axes.
        Quaternion rot = Quaternion.Euler(ver, hor, rol);

        itemNode.transform.rotation = rot * itemNode.transform.rotation;
    }
}
