/*
 * Builds a scrollable list of option buttons from a prefab and fades that list in and out through
 * a CanvasGroup. The options list and optionButtons stay index-aligned: the add methods append to
 * both, RemoveOption removes the same index from both, and each click listener looks up its
 * button's current index. A click first reports that index, either to a caller-supplied action or
 * to OnButtonClick. SetLabelText then copies the option into the label and closes the list. Show
 * and Hide share one coroutine handle, so each fade they start first stops the one still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Events;

public class PointerEventDropdown : MonoBehaviour
{
    /// <summary>
    /// Labels for the buttons; entry i belongs to optionButtons[i]. AddOptions stores the caller's
    /// list itself, so AddOption and RemoveOption also change that list.
    /// </summary>
    public List<string> options;
    /// <summary>
    /// Raised with the option index by the overloads that take no action parameter; the overloads
    /// that take an action never raise it.
    /// </summary>
    public UnityEvent<int, PointerEventData> OnButtonClick;

    /// <summary>
    /// Serialized, so buttons built in the editor count here, which makes Awake skip building.
    /// </summary>
    [SerializeField] List<EventTriggerOnPointerClick> optionButtons = new List<EventTriggerOnPointerClick>();
    [SerializeField] CanvasGroup canvasGroup;

    [SerializeField] GameObject buttonPrefab;
    [SerializeField] RectTransform contentRect;
    [SerializeField] ScrollRect scrollRect;

    [SerializeField] TextMeshProUGUI label;

    /// <summary>
    /// Handle of the running fade, or null when none is running.
    /// </summary>
    Coroutine alphaRoutine = null;

    private void Awake()
    {
        if(options.Count > 0 && optionButtons.Count == 0)
        {
            AddOptions(options);
        }
    }

    public void AddOptions(List<string> options, UnityAction<int, PointerEventData> actionToCall)
    {
        this.options = options;
        // remove existing option buttons
        for (int i = optionButtons.Count - 1; i >= 0; i--)
        {
            Destroy(optionButtons[i].gameObject);
        }
        // Destroy only takes effect at the end of the frame, so clearing the list is what drops
        // the old buttons from index lookups right away.
        optionButtons.Clear();

        // add new ones
        for (int i = 0; i < options.Count; i++)
        {
            string currentOption = options[i];
            var newButton = Instantiate(buttonPrefab, contentRect).GetComponent<EventTriggerOnPointerClick>();
            optionButtons.Add(newButton);

            // Each listener looks up its button's index when clicked, so removing an earlier option
            // keeps it in step with options.
            newButton.onPointerClick.AddListener(delegate(PointerEventData PointerEventData) { actionToCall(optionButtons.IndexOf(newButton), PointerEventData); });
            // Added after the callback, so the callback still reads the previous label through
            // GetLabelText.
            newButton.onPointerClick.AddListener(delegate(PointerEventData PointerEventData) { SetLabelText(optionButtons.IndexOf(newButton), PointerEventData); });
            newButton.GetComponentInChildren<TextMeshProUGUI>(true).text = currentOption;
        }
    }

    public void AddOption(string option, UnityAction<int, PointerEventData> actionToCall)
    {
        this.options.Add(option);
        string currentOption = option;
        var newButton = Instantiate(buttonPrefab, contentRect).GetComponent<EventTriggerOnPointerClick>();
        optionButtons.Add(newButton);

        newButton.onPointerClick.AddListener(delegate (PointerEventData PointerEventData) { actionToCall(optionButtons.IndexOf(newButton), PointerEventData); });
        newButton.onPointerClick.AddListener(delegate (PointerEventData PointerEventData) { SetLabelText(optionButtons.IndexOf(newButton), PointerEventData); });
        newButton.GetComponentInChildren<TextMeshProUGUI>(true).text = currentOption;
    }
    public void AddOptions(List<string> options)
    {
        this.options = options;
        // remove existing option buttons
        for (int i = optionButtons.Count - 1; i >= 0; i--)
        {
            Destroy(optionButtons[i].gameObject);
        }
        optionButtons.Clear();

        // add new ones
        for (int i = 0; i < options.Count; i++)
        {
            string currentOption = options[i];
            var newButton = Instantiate(buttonPrefab, contentRect).GetComponent<EventTriggerOnPointerClick>();
            optionButtons.Add(newButton);

            newButton.onPointerClick.AddListener(delegate(PointerEventData PointerEventData) { OnButtonClick.Invoke(optionButtons.IndexOf(newButton), PointerEventData); });
            newButton.onPointerClick.AddListener(delegate(PointerEventData PointerEventData) { SetLabelText(optionButtons.IndexOf(newButton), PointerEventData); });
            newButton.GetComponentInChildren<TextMeshProUGUI>(true).text = currentOption;
        }
    }

    public void AddOption(string option)
    {
        this.options.Add(option);
        string currentOption = option;
        var newButton = Instantiate(buttonPrefab, contentRect).GetComponent<EventTriggerOnPointerClick>();
        optionButtons.Add(newButton);

        newButton.onPointerClick.AddListener(delegate (PointerEventData PointerEventData) { OnButtonClick.Invoke(optionButtons.IndexOf(newButton), PointerEventData); });
        newButton.onPointerClick.AddListener(delegate (PointerEventData PointerEventData) { SetLabelText(optionButtons.IndexOf(newButton), PointerEventData); });
        newButton.GetComponentInChildren<TextMeshProUGUI>(true).text = currentOption;
    }

    public void RemoveOption(string optionName)
    {
        // Only the first equal option is removed, and no match changes nothing. Later buttons
        // shift down one index, which their IndexOf listeners follow.
        for (int i = 0; i < options.Count; i++)
        {
            if (optionName == options[i])
            {
                Destroy(optionButtons[i].gameObject);
                optionButtons.RemoveAt(i);
                options.RemoveAt(i);
                return;
            }
        }
    }

    public void SetLabelText(int index, PointerEventData eventData = null)
    {
        // Right clicks leave the label alone; a null eventData means a call from code, which
        // always applies.
        if (eventData != null && eventData.button == PointerEventData.InputButton.Right)
            return;

        label.text = options[index];
        // Only an open list is hidden, so setting the label from code while the list is closed
        // starts no fade.
        if (canvasGroup.gameObject.activeInHierarchy)
        {
            this.Hide();
        }
    }

    public string GetLabelText() { return label.text; }

    public void Show()
    {
        if (canvasGroup.alpha == 1f && canvasGroup.gameObject.activeInHierarchy)
            return;

        BlockAndCheckClicks.StartListener(Hide);
        // 1 is the top of a vertical ScrollRect, so each opening starts at the first option.
        scrollRect.verticalNormalizedPosition = 1f;

        if (alphaRoutine != null)
        {
            StopCoroutine(alphaRoutine);
        }
        alphaRoutine = StartCoroutine(SetAlpha(1f));
    }
    public void Hide()
    {
        // During a fade-out the object is still active, so a second Hide restarts the fade from
        // the current alpha.
        if (canvasGroup.alpha == 0f && !canvasGroup.gameObject.activeInHierarchy)
            return;

        BlockAndCheckClicks.StopListener(Hide);
        if (alphaRoutine != null)
        {
            StopCoroutine(alphaRoutine);
        }
        alphaRoutine = StartCoroutine(SetAlpha(0f));
    }

    /// <summary>
    /// Lerps linearly from the current alpha over 0.1 seconds, so a reversed fade continues from
    /// where the last one stopped. At 60 frames per second the loop runs about seven frames. Alpha
    /// is then set exactly, because the last lerp step may fall short of the target.
    /// </summary>
    IEnumerator SetAlpha(float targetAlpha)
    {
        if (!canvasGroup.gameObject.activeInHierarchy)
        {
            canvasGroup.gameObject.SetActive(true);
        }
        float startAlpha = canvasGroup.alpha;
        float timer = 0f;
        float duration = 0.1f;
        while(timer <= duration)
        {
            var lerpVal = Mathf.Lerp(startAlpha, targetAlpha, timer / duration);
            canvasGroup.alpha = lerpVal;
            timer += Time.deltaTime;
            yield return null;
        }
        canvasGroup.alpha = targetAlpha;

        // Only a finished fade-out deactivates the object, which Show and Hide then read through
        // activeInHierarchy.
        if (targetAlpha == 0)
        {
            canvasGroup.gameObject.SetActive(false);
        }
        alphaRoutine = null;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        alphaRoutine = null;
        // Forces the closed state so the next enable starts hidden, whatever fade was running.
        canvasGroup.alpha = 0f;
        canvasGroup.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        foreach (EventTriggerOnPointerClick button in optionButtons)
        {
            button.onPointerClick.RemoveAllListeners();
            Destroy(button.gameObject);
        }
        optionButtons.Clear();
    }
}
