/*
 * Shows a number in a Text that counts toward a new value instead of jumping to it. SetValueAni
 * stores the target and the distance to it, and each frame UpdateUI moves the current value by
 * five times that distance per second, so any change takes about 0.2 s. SetValue jumps at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAniValue : MonoBehaviour
{
    public enum ValueType { Int, Float1, Float2 }

    public Text Target = null;
    public ValueType Type = ValueType.Int;

    private float ValueCur = 0;
    private float ValueTar = 0;
    private float ValueMove = 0;
    
    //==========================================
    // 시작
    //==========================================
    private void Start()
    {
        if (Target == null)
        {
            Target = GetComponent<Text>();
        }

        UpdateUI();
    }

    private void Update()
    {
        UpdateUI();
    }
    
    //==========================================
    // 갱신
    //==========================================
    private void UpdateUI()
    {
        if (Target == null)
        {
            return;
        }
        // Example: a change from 0 to 100 sets ValueMove to 100, so the step is 500 per second and
        // the target is reached after 0.2 s.
        ValueCur = Mathf.MoveTowards(ValueCur, ValueTar, ValueMove * 5 * Time.deltaTime);

        switch (Type)
        {
            // The cast truncates, so 99.7 shows as 99 until the value arrives.
            case ValueType.Int: Target.text = ((int)ValueCur).ToString(); break;
            case ValueType.Float1: Target.text = string.Format("{0:N1}", ValueCur); break;
            case ValueType.Float2: Target.text = string.Format("{0:N2}", ValueCur); break;
        }
    }
    
    //==========================================
    // 값 설정 (변경시)
    //==========================================
    public void SetValue(float v)
    {
        ValueCur = ValueTar = v;
    }

    public void SetValueAni(float v)
    {
        ValueTar = v;
        ValueMove = Mathf.Abs(ValueTar - ValueCur);
    }
}
