// Stand-in for TextMesh Pro (namespace TMPro: TMP_Text, TextMeshProUGUI, TMP_Dropdown), for running the game's
// scripts without Unity.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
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
        TMP_Text m_CaptionText;
        List<string> m_Options = new List<string>();
        int m_Value;

        public TMP_Text captionText
        {
            get { return m_CaptionText; }
            set
            {
                m_CaptionText = value;
                RefreshShownValue();
            }
        }

        public int value
        {
            get { return m_Value; }
            set
            {
                if (value != m_Value && m_Options.Count > 0)
                {
                    m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                    RefreshShownValue();
                    onValueChanged.Invoke(m_Value);
                }
            }
        }

        public UnityEvent<int> onValueChanged { get; private set; } = new UnityEvent<int>();

        public void AddOptions(List<string> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        void RefreshShownValue()
        {
            if (m_CaptionText != null)
            {
                m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value] : "";
            }
        }

        /// <summary>
        /// A click opens the list: a child "Dropdown List" holding one button per option, named "Item i: text"; a
        /// click on an item chooses it and closes the list.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (transform.Find("Dropdown List") != null)
            {
                return;
            }
            GameObject list = new GameObject("Dropdown List", typeof(RectTransform));
            list.transform.SetParent(transform, false);
            for (int i = 0; i < m_Options.Count; i++)
            {
                int index = i;
                GameObject item = new GameObject("Item " + i + ": " + m_Options[i], typeof(RectTransform), typeof(Image), typeof(Button));
                item.transform.SetParent(list.transform, false);
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    value = index;
                    Destroy(list);
                });
            }
        }
    }
}
