/// <summary>
/// Buffers button presses. ButtonDown sets a pending flag, Update folds the pending flags into the
/// readable state and clears them, and IsButtonDown reads that state. A folded press stays true
/// through later Updates until ResetButtons clears it.
/// </summary>
public class Buttons
{
    public enum eButtonID
    {
        /// <summary>
        /// ButtonDown ignores ke_None, so it never reaches the arrays.
        /// </summary>
        ke_None = -1,
        ke_A = 0,
        ke_B,
        ke_C,
        ke_D,
        ke_Pause,
        ke_CycleControlScheme,
        ke_DisableAI,
        ke_Back,
        ke_Next,
        ke_RestartLevel,
        ke_CycleMusic,
        /// <summary>
        /// Sizes both arrays, so it must stay the last member.
        /// </summary>
        ke_Count,
    }

    private bool[] mtb_ReceivedButtons;
    private bool[] mtb_Buttons;

    public Buttons()
    {
        mtb_Buttons = new bool[(int)eButtonID.ke_Count];
        mtb_ReceivedButtons = new bool[(int)eButtonID.ke_Count];
    }

    public void Update()
    {
        for (int i = 0; i < (int)eButtonID.ke_Count; ++i)
        {
            // The OR keeps a press from an earlier frame, and a press that arrives after Update
            // shows only at the next Update.
            mtb_Buttons[i] |= mtb_ReceivedButtons[i];
            mtb_ReceivedButtons[i] = false;
        }
    }

    public void ResetButtons()
    {
        for (int i = 0; i < (int)eButtonID.ke_Count; ++i)
        {
            mtb_Buttons[i] = false;
        }
    }

    public void ButtonDown(eButtonID ae_Button)
    {
        if (ae_Button != eButtonID.ke_None)
        {
            mtb_ReceivedButtons[(int)ae_Button] = true;
        }
    }

    public bool IsButtonDown(eButtonID ae_Button)
    {
        return mtb_Buttons[(int)ae_Button];
    }
}
