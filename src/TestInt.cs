using UnityEngine;

public class TestInt : MonoBehaviour
{
    public int index;
    public int numberToTest = 1234;
    public int newDigit = 1;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            Debug.Log(Utils.ChangeDigitAtIndex(numberToTest, newDigit, index));
        }
    }
}
