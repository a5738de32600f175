// Stand-in for TextMesh Pro (namespace TMPro: TMP_Text, TextMeshProUGUI, TMP_Dropdown), for running the game's
// scripts without Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>
    /// A dropdown of options. Setting a different value (with at least one option) clamps it to the options,
    /// shows the chosen option's text in captionText and invokes onValueChanged.
    /// </summary>
    public class TMP_Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public OptionData(string text, Sprite image)
            {
                m_Text = text;
                m_Image = image;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }

            public Sprite image
            {
                get { return m_Image; }
                set { m_Image = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] TMP_Text m_CaptionText;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public TMP_Text captionText
        {
            get { return m_CaptionText; }
            set
            {
                m_CaptionText = value;
                RefreshShownValue();
            }
        }

        public List<OptionData> options
        {
            get { return m_Options; }
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public int value
        {
            get { return m_Value; }
            set { SetValue(value, true); }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public void SetValueWithoutNotify(int input)
        {
            SetValue(input, false);
        }

        public void AddOptions(List<string> options)
        {
            m_Options.AddRange(options.Select(o => new OptionData(o)));
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                m_CaptionText.text = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value].text : "";
            }
        }

        /// <summary>
        /// A click opens the list: a child "Dropdown List" holding one button per option, named "Item i: text"; a
        /// click on an item chooses it and closes the list.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || transform.Find("Dropdown List") != null)
            {
                return;
            }
            GameObject list = new GameObject("Dropdown List", typeof(RectTransform));
            list.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                int index = i;
                GameObject item = new GameObject("Item " + i + ": " + m_Options[i].text, typeof(RectTransform), typeof(Image), typeof(Button));
                item.transform.SetParent(list.transform, false);
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    value = index;
                    Destroy(list);
                });
            }
        }

        void SetValue(int input, bool sendCallback)
        {
            if (input == m_Value || m_Options.Count == 0)
            {
                return;
            }
            m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Value);
            }
        }
    }
}
