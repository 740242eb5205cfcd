// Stand-in for the Unity engine: TextMesh Pro dropdown. Show() (a left click) builds the list from
// `template`: a copy made by CreateDropdownList, with one copy of the template's first Toggle per
// option (its first TMP_Text gets the option text); turning an item's toggle on selects that option
// and hides the list (DestroyDropdownList). Setting `value` raises onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField] private List<OptionData> m_Options = new List<OptionData>();

            public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private OptionDataList m_Options = new OptionDataList();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();
        private GameObject m_Dropdown;

        public RectTransform template { get { return m_Template; } set { m_Template = value; } }
        public TMP_Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public List<OptionData> options
        {
            get { return m_Options.options; }
            set { m_Options.options = value; RefreshShownValue(); }
        }

        // As in Unity: unchanged values and an empty option list are ignored; the value is clamped.
        public int value
        {
            get { return m_Value; }
            set { SetValue(value, true); }
        }

        public void SetValueWithoutNotify(int input)
        {
            SetValue(input, false);
        }

        private void SetValue(int input, bool sendCallback)
        {
            if (input == m_Value || options.Count == 0)
            {
                return;
            }
            m_Value = Math.Max(0, Math.Min(options.Count - 1, input));
            RefreshShownValue();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                OptionData data = options.Count > 0 ? options[Math.Max(0, Math.Min(options.Count - 1, m_Value))] : null;
                m_CaptionText.text = data != null && data.text != null ? data.text : "";
            }
        }

        public void AddOptions(List<string> optionList)
        {
            foreach (string s in optionList)
            {
                options.Add(new OptionData(s));
            }
            RefreshShownValue();
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_Template != null)
            {
                m_Template.gameObject.SetActive(false);
            }
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        protected override void OnDisable()
        {
            // This goes through Hide, whose Destroy is queued. TextMesh Pro's own OnDisable
            // destroys the open list immediately.
            Hide();
            base.OnDisable();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null || m_Template == null)
            {
                return;
            }
            GameObject list = CreateDropdownList(m_Template.gameObject);
            list.name = "Dropdown List";
            list.SetActive(true);
            m_Dropdown = list;
            Toggle item = UIHierarchy.Find<Toggle>(list.transform);
            if (item == null)
            {
                return;
            }
            item.gameObject.SetActive(true);
            for (int i = 0; i < options.Count; i++)
            {
                int index = i;
                Toggle copy = UnityEngine.Object.Instantiate(item, item.transform.parent);
                copy.gameObject.name = "Item " + i + ": " + options[i].text;
                TMP_Text label = UIHierarchy.Find<TMP_Text>(copy.transform);
                if (label != null)
                {
                    label.text = options[i].text;
                }
                copy.isOn = i == m_Value;
                copy.onValueChanged.AddListener(on => OnSelectItem(index));
            }
            item.gameObject.SetActive(false);
        }

        private void OnSelectItem(int index)
        {
            value = index;
            Hide();
        }

        public void Hide()
        {
            if (m_Dropdown != null)
            {
                GameObject list = m_Dropdown;
                m_Dropdown = null;
                // The list is removed at once, with no fade. TextMesh Pro's Hide fades the list
                // out and destroys it only after the fade time.
                DestroyDropdownList(list);
            }
        }

        protected virtual GameObject CreateDropdownList(GameObject template)
        {
            return UnityEngine.Object.Instantiate(template, template.transform.parent);
        }

        protected virtual void DestroyDropdownList(GameObject dropdownList)
        {
            UnityEngine.Object.Destroy(dropdownList);
        }
    }
}
