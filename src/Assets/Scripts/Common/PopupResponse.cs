/// <summary>
/// The button event numbers in the comments equal Confirm 0, Cancel 1, Close 2.
/// </summary>
public enum PopupResponse
    {
    Confirm, // btn king event 0
    Cancel,	// btn king event 1
    Close,	// btn king event 2
    FinishShow,  // show animation is complete
    FinishHide,  // hide animation is complete
    Timesup
    }
