/*
 * Routes the game camera into the UI. Start finds the RawImage child "Target", and Create makes a
 * RenderTexture that GameCamera renders into and the RawImage displays. OnDestroy detaches the
 * texture from both and frees it. Show toggles UIManager's GameCamera and stores a scale when
 * showing.
 */
using UnityEngine;
using UnityEngine.UI;

// 게임 화면 표시 
public class UIGameCamera : MonoBehaviour
{
    // 출력 텍스쳐
    private RawImage Target;

    // 출력 타겟 텍스쳐 (카메라 동적 생성)
    private RenderTexture RenderTexture = null;
    public float Scale = 1;

    //==========================================
    // 시작, 종료
    //==========================================
    private void Start()
    {
        Target = Util.ObjectFunc.GetComponentInGameObject<RawImage>(gameObject, "Target");

        Create();
    }

    private void OnDestroy()
    {
        Destroy();
    }

    //==========================================
    // 생성, 제거
    //==========================================
    private void Create()
    {
        if (GameCamera.Instance == null)
        {
            return;
        }
        if (GameCamera.Instance.Camera == null)
        {
            return;
        }

        // The size is the screen size times Scale, truncated: Scale 0.5 on 1920 by 1080 gives 960
        // by 540, with a 24-bit depth buffer.
        RenderTexture = new RenderTexture((int)(Screen.width * Scale), (int)(Screen.height * Scale), 24);
        RenderTexture.Create();

        GameCamera.Instance.Camera.targetTexture = RenderTexture;
        Target.texture = RenderTexture;
    }

    private void Destroy()
    {
        if (GameCamera.Instance == null)
        {
            return;
        }
        if (GameCamera.Instance.Camera == null)
        {
            return;
        }

        GameCamera.Instance.Camera.targetTexture = null;
        Target.texture = null;

        // The texture is destroyed, which releases it, before the reference is cleared.
        RenderTexture.DiscardContents();
        // This resolves to Object.Destroy, because the private Destroy takes no arguments.
        Destroy(RenderTexture);
        RenderTexture = null;
    }

    //==========================================
    // 출력 설정
    //==========================================
    public static void Show(bool show, float scale)
    {
        UIManager.Instance.GameCamera.Show(show);
        if (show == true)
        {
            var ui = UIManager.Instance.GameCamera.GetComponent<UIGameCamera>();
            if ( ui != null )
            {
                // Scale is read only in Create, which runs from Start, so a scale set after this
                // component has started does not resize the texture.
                ui.Scale = scale;
            }
        }
    }
}
