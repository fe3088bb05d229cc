/*
 * Pairs a record holding a TestType and a float with a list item view that shows the type as its
 * title and the value in an input field, and writes edits back into the bound record.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class TestData : TDataBase 
{
    public TestType type;
    public float value;

    public TestData() { }
    public TestData(TestType type, float value)
    {
        this.type = type;
        this.value = value;
    }
}

public class TestItem : TItemBase<TestData> 
{
    public Text textTitle;
    public InputField inputValue;

    protected override void Awake()
    {
        base.Awake();
        inputValue.onValueChanged.AddListener(OnValueChanged);
    }

    protected override void RefreshUI()
    {
        base.RefreshUI();
        textTitle.text = data.type.ToString();
        inputValue.text = data.value.ToString();
    }

    private void OnValueChanged(string value)
    {
        // When the text does not parse, TryParse writes 0, so clearing the field sets data.value
        // to 0.
        float.TryParse(value, out data.value);
    }

}
