// Stand-in for TextMesh Pro: text, input field and dropdown with a clickable option list.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>Stand-in only: the player types text and leaves the field.</summary>
        public void Type(string typed)
        {
            if (!interactable) return;
            text = typed;
            onEndEdit.Invoke(typed);
        }
    }

    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public TMP_Text captionText;
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] int m_Value;
        [NonSerialized] GameObject list;

        public int value { get { return m_Value; } set { SetValue(value, true); } }

        public void SetValueWithoutNotify(int input) { SetValue(input, false); }

        void SetValue(int input, bool notify)
        {
            if (input == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            if (captionText != null && m_Value < options.Count) captionText.text = options[m_Value].text;
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string t in texts) options.Add(new OptionData(t));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            if (captionText != null) captionText.text = "";
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Show();
        }

        /// <summary>Builds the option list as children: one item a option, each with a Toggle and its text.</summary>
        public virtual void Show()
        {
            if (!interactable || list != null) return;
            // The items are built from scratch rather than cloned from a template as in TextMesh
            // Pro. No full-screen blocker is made, so a click outside the open list does not close
            // it; only picking an item or calling Hide does.
            list = new GameObject("Dropdown List");
            list.AddComponent<Canvas>().overrideSorting = true;
            list.GetComponent<Canvas>().sortingOrder = 30000;
            list.transform.SetParent(transform, false);
            for (int i = 0; i < options.Count; i++)
            {
                int index = i;
                var item = new GameObject("Item " + i + ": " + options[i].text);
                item.transform.SetParent(list.transform, false);
                var toggle = item.AddComponent<Toggle>();
                toggle.targetGraphic = item.AddComponent<Image>();
                toggle.SetIsOnWithoutNotify(i == m_Value);
                toggle.onValueChanged.AddListener(on => OnSelectItem(index));
                var label = new GameObject("Item Label");
                label.transform.SetParent(item.transform, false);
                label.AddComponent<TextMeshProUGUI>().text = options[i].text;
            }
        }

        void OnSelectItem(int index)
        {
            value = index;
            Hide();
        }

        public void Hide()
        {
            if (list == null) return;
            list.SetActive(false);
            UnityEngine.Object.Destroy(list);
            list = null;
        }
    }
}
