/*
 * Tests the camera chain: CameraControl computes a placement on each update, GameCamera.Instance
 * applies it to the camera object, and StageBack follows that camera. Also tests the game-camera
 * UI's render texture and the billboard facing modes. Vectors are compared within 1e-3 through
 * Near.
 */
using UnityEngine;

// C1: 카메라 조종, GameCamera, StageBack; B1: 빌보드
public class CameraTests
{
    public CameraTests()
    {
        Engine.Clear();
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
    }

    [Fact]
    public void CameraFollowsTargetFromBehindAndStageBackFollowsCamera()
    {
        var go = new GameObject("Camera");
        go.AddComponent<Camera>();
        var anim = go.AddComponent<Animator>();
        go.AddComponent<GameCamera>();
        var back = new GameObject("Back").AddComponent<StageBack>();
        var control = new CameraControl { Target = new Vector3(3, 0, 100) };

        control.UpdateCamDist();
        control.UpdateCamera(0.1f);
        GameCamera.Instance.UpdateCamera(control);
        Engine.Step(0.1f);
        Near(new Vector3(3, 4, 80), go.transform.position);
        Near(new Vector3(3, 0, 80), back.transform.position);

        // 거리는 DistSpeed × 시간만큼 다가간다
        control.CamDist = 40;
        control.CamRoll = 90;
        // From distance 20, the positions checked here (z 70, 65 and 62.5) are distances 30, 35
        // and 37.5, so each 0.1 s update closes half the gap to 40.
        control.UpdateCamera(0.1f);
        GameCamera.Instance.UpdateCamera(control);
        Near(new Vector3(3, 4, 70), go.transform.position);
        Near(Vector3.left, go.transform.up);
        Near(Vector3.forward, go.transform.forward);

        control.Shake(1, 0.05f, 2, 0.5f);
        control.UpdateCamera(0.1f);
        GameCamera.Instance.UpdateCamera(control);
        // Shake must push the camera off 65, where it would be without shake; once the shake is
        // zeroed, the next update lands exactly on 62.5.
        Assert.True((go.transform.position - new Vector3(3, 4, 65)).magnitude > 1e-4f);
        control.Shake(0, 0, 0, 0);
        control.UpdateCamera(0.1f);
        GameCamera.Instance.UpdateCamera(control);
        Near(new Vector3(3, 4, 62.5f), go.transform.position);

        GameCamera.Instance.SetEffectValue(0.5f);
        Assert.Equal(0.5f, anim.GetFloat("Value"));

        // 게임 화면 UI 가 카메라를 크기 비율의 텍스쳐에 그리고, 없어지면 텍스쳐도 없앤다
        var manager = new GameObject("Manager").AddComponent<UIManager>();
        manager.UI = new GameObject("UI");
        UIGameCamera.Show(true, 0.5f);
        // A ratio of 0.5 is expected to give a 640-wide texture, the same one that the UI's Target
        // RawImage shows.
        Engine.Step(0.1f);
        RenderTexture texture = go.GetComponent<Camera>().targetTexture;
        Assert.Equal(640, texture.width);
        Assert.Same(texture, manager.GameCamera.GetComponent<UnityEngine.UI.RawImage>("Target").texture);
        UIGameCamera.Show(false, 1);
        Engine.Step(0.1f);
        Assert.Null(go.GetComponent<Camera>().targetTexture);
        // This uses == rather than Assert.Null because the reference is still set, and the check
        // relies on a destroyed object comparing equal to null.
        Assert.True(texture == null);
    }

    [Fact]
    public void BillboardsFaceTheMainCameraInFourModes()
    {
        var cam = new GameObject("Camera").AddComponent<Camera>();
        cam.transform.position = new Vector3(4, 10, -10);
        cam.transform.rotation = Quaternion.Euler(30, 0, 0);
        var board = new GameObject("Board").AddComponent<Billboard>();
        var rotate = new GameObject("Rotate").AddComponent<BillboardRotate>();
        // Both objects sit at the origin. Mode 0 points at the camera, (4,10,-10). Mode 1 is the
        // camera's forward reversed, which is (0,-0.5,0.866) for a 30° pitch. Modes 2 and 3 are
        // those two with y dropped and renormalised, giving (4,0,-10) and back.
        Vector3[] expected =
        {
            new Vector3(4, 10, -10).normalized,
            new Vector3(0, 0.5f, -0.8660254f),
            new Vector3(4, 0, -10).normalized,
            Vector3.back,
        };
        for (int i = 0; i < 4; i++)
        {
            // The casts take both enums to list their four modes as 0 to 3 in the order of
            // expected.
            board.Type = (Billboard.RotateType)i;
            rotate.Type = (BillboardRotate.BillboardRotateType)i;
            board.Reverse = false;
            Engine.Step(0.1f);
            Near(expected[i], board.transform.forward);
            Near(expected[i], rotate.transform.forward);
            board.Reverse = true;
            Engine.Step(0.1f);
            Near(-expected[i], board.transform.forward);
        }

        // 주 카메라가 없으면 그대로 둔다
        cam.enabled = false;
        board.transform.rotation = Quaternion.identity;
        Engine.Step(0.1f);
        Near(Vector3.forward, board.transform.forward);
    }
}
