using UI;
using UnityEngine;
using TMPro;
using System;
using System.Globalization;

public class AgeGatePrompt : View
{
    private const int MIN_YEAR = 1900;


    [SerializeField]
    private UInputField yearField;

    [SerializeField]
    private UButton submitButton;

    // private
    private int minimumAge = 13;


    public enum Result
    {
        CANCELED,
        FAIL,
        SUCCESS
    }

    [HideInInspector]
    public static UEventHandler<object, Result> onAgeGate
        = new UEventHandler<object, Result>();


    public static string fromPage = string.Empty;

    // View methods

    public override void Init(IViewInfo viewInfo)
    {
        base.Init(viewInfo);
        // viewInfo must be an AgeGateInfo; any other type gives a null reference here.
        minimumAge = (viewInfo as AgeGateInfo).minimumAge;
    }


    // UI callbacks


    private void Start()
    {
        Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
        // Saves the calling page so cancel or failure can restore it.
        fromPage = Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage;
        Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "age_gate";
        Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(
            Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage
        );

        // Submit stays disabled until the input validates.
        submitButton.interactable = false;

        // The debug skip reports success, clears listeners and closes before any input.
        if (CheatManager.skipAgeGates)
        {
            onAgeGate.Invoke(this, Result.SUCCESS);
            onAgeGate.Clear();
            UIManager.CloseView(this);
        }
    }


	private void Update()
	{
        
	}

    public void OnTextUpdate()
    {
        submitButton.interactable = ValidateInput();
    }

    public void Close()
    {
        CloseScreen(Result.CANCELED);
    }

    private void CloseScreen(Result result = Result.CANCELED)
    {
        //Would mean someone's going back to the parent screen
        if (result != Result.SUCCESS)
        {
            Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, string.Empty, fromPage);
            Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = fromPage;
        }
        onAgeGate.Invoke(this, result);
        // Listeners are cleared after each invoke, so subscribers must register again for every
        // gate.
        onAgeGate.Clear();
        UIManager.CloseView(this);
    }

    public void DebugAgeGate()
    {
    }

    public void Submit()
    {
        // Submit relies on the button being enabled only for valid input, since ValidateAge parses
        // without a guard.
        CloseScreen(ValidateAge());
    }

    private bool ValidateInput()
    {
        var valid = false;

        var inputDate = new DateTime();

        var currentYear = DateTime.Now.Year;

        var dayNum = 31;

        var monthString = "12";

        int yearNum = 0;


        try
        {
            if (yearField.CurrentText == string.Empty)
            {
                valid = false;
            }
            else
            {
                // int.Parse throws FormatException on non-digits and OverflowException on a number
                // past an int, both caught below as invalid.
                yearNum = yearField.CurrentText == string.Empty ? 0 : int.Parse(yearField.CurrentText);

                // Years below 1900 are rejected; future years still pass this check.
                if (yearNum < MIN_YEAR)
                {
                    valid = false;
                }
                else
                {
                    //Assign the rest to December 31st of the year they were born
                    var currentDateString = monthString + "/" + dayNum.ToString() + "/" + yearNum.ToString();
                    inputDate = DateTime.Parse(currentDateString, CultureInfo.InvariantCulture);

                    valid = true;
                }
            }
        }
        catch (FormatException)
        {
            valid = false;
        }
        catch (OverflowException)
        {
            valid = false;
        }

        return valid;
    }

    public Result ValidateAge()
    {
        //Determine if the person is at least the minimum age
        bool isOldEnough = true;

        //Get the difference between the year they were born in and the current year
        var currentDate = DateTime.Now;

        var birthYear = Convert.ToInt32(yearField.CurrentText);
        // Moves today back by the year gap, giving the same day and month in the birth year.
        currentDate = currentDate.AddYears(-(DateTime.Now.Year - birthYear));
        var dateDifference = (DateTime.Now - currentDate).Days;

        // Days divided by 365.25 gives years; for example 4748 days is about 13.0 years. The gap is
        // a whole number of years, so the rounding drops what the leap days in it add or take.
        decimal ageInDaysFromYears = (decimal)dateDifference / decimal.Divide(36525, 100);

        // Only the year is entered, so anyone born in the year that is minimumAge years ago
        // passes.
        if (decimal.Round(ageInDaysFromYears) < minimumAge)
        {
            isOldEnough = false;
        }

        if(isOldEnough)
        {
            Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent("age_gate", "success", string.Empty, string.Empty);
        }
        else
        {
            Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent("age_gate", "failure", string.Empty, string.Empty);

        }

        return isOldEnough ? Result.SUCCESS : Result.FAIL;
    }

}
