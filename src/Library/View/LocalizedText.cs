/*
 * Builds a label from localization keys and writes it into a Text, or else a TMP_Text, on the same
 * object. Each setter replaces the stored keys and mode, then rebuilds at once. There are three
 * modes: a literal string, keys joined by a delimiter, or keys placed into a format string. Start
 * applies the serialized key only if nothing was applied earlier.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static Branovia.PotatoBaron.Library.Common.Context;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.PotatoBaron.Library.View
{
	public class LocalizedText : MonoBehaviour
	{
		[SerializeField]
		private string _textKey = string.Empty;
		private List<Tuple<string, object[]>> _textKeyArgsPairList = new List<Tuple<string, object[]>>();
		private string _exactText = string.Empty;

		private bool _enabled = true;

		private Text _text;
		private TMP_Text _tmpText;
		
		private string _formattedBase;
		private string _delimeter;

		private bool _textApplied;

		private void Start()
		{
			// A setter called before Start has already set this flag, so the serialized key does
			// not overwrite that text.
			if (_textApplied == false)
			{
				SetText(_textKey);
				UpdateText();
			}
		}

		public void SetExactText(string text)
		{
			_enabled = false;
			_exactText = text;
			UpdateText();
		}

		public void SetText(string textKey)
		{
			_enabled = true;
			_formattedBase = string.Empty;
			_delimeter = string.Empty;
			_textKeyArgsPairList.Clear();
			// Null args means the localized text is not passed through string.Format, so braces in
			// it are kept literally.
			_textKeyArgsPairList.Add(new Tuple<string, object[]>(textKey, null));
			UpdateText();
		}

		public void SetText(string textKey, params object[] args)
		{
			_enabled = true;
			_formattedBase = string.Empty;
			_delimeter = string.Empty;
			_textKeyArgsPairList.Clear();
			_textKeyArgsPairList.Add(new Tuple<string, object[]>(textKey, args));
			UpdateText();
		}

		public void SetMultiText(string delimiter, params string[] textKeys)
		{
			_enabled = true;
			// Null, like empty, selects the joining branch in UpdateText.
			_formattedBase = null;
			_delimeter = delimiter;
			_textKeyArgsPairList.Clear();
			foreach (var textKey in textKeys)
			{
				_textKeyArgsPairList.Add(new Tuple<string, object[]>(textKey, null));
			}
			UpdateText();
		}

		public void SetMultiText(string delimiter, params Tuple<string, object[]>[] textData)
		{
			_enabled = true;
			_formattedBase = null;
			_delimeter = delimiter;
			_textKeyArgsPairList.Clear();
			_textKeyArgsPairList.AddRange(textData);
			UpdateText();
		}

		public void SetFormattedMultiText(string formatedBase, params string[] textKeys)
		{
			_enabled = true;
			_formattedBase = formatedBase;
			_delimeter = string.Empty;
			_textKeyArgsPairList.Clear();
			foreach (var textKey in textKeys)
			{
				_textKeyArgsPairList.Add(new Tuple<string, object[]>(textKey, null));
			}
			UpdateText();
		}

		public void SetFormattedMultiText(string formatedBase, Tuple<string, object[]>[] textData)
		{
			_enabled = true;
			_formattedBase = formatedBase;
			_delimeter = string.Empty;
			_textKeyArgsPairList.Clear();
			_textKeyArgsPairList.AddRange(textData);
			UpdateText();
		}

		public void UpdateText()
		{
			_textApplied = true;
			if (!_enabled)
			{
				ApplyText(_exactText);
				return;
			}

			if (string.IsNullOrEmpty(_formattedBase))
			{
				var stringBuilder = new StringBuilder();
				for (var i = 0; i < _textKeyArgsPairList.Count; i++)
				{
					var pair = _textKeyArgsPairList[i];

					// With args, the localized text acts as a format: a text of "x{0}" with args
					// {3} gives "x3".
					if (!string.IsNullOrEmpty(pair.Item1) && pair.Item2 != null)
					{
						stringBuilder.Append(
							string.Format(LocaleHelper.GetText(pair.Item1), pair.Item2));
					}
					else if (!string.IsNullOrEmpty(pair.Item1))
					{
						stringBuilder.Append(LocaleHelper.GetText(pair.Item1));
					}
					else
					{
						stringBuilder.Append(string.Empty);
					}

					// The delimiter goes only between entries, and empty keys still get one: keys
					// "A", "", "B" with "-" give "a--b".
					if (i < _textKeyArgsPairList.Count - 1)
						stringBuilder.Append(_delimeter);
				}
				ApplyText(stringBuilder.ToString());
			}
			else
			{
				// Each entry becomes one positional argument, so entry i fills {i} in the format
				// base.
				var args = new string[_textKeyArgsPairList.Count];
				for (var i = 0; i < _textKeyArgsPairList.Count; i++)
				{
					var pair = _textKeyArgsPairList[i];

					if (!string.IsNullOrEmpty(pair.Item1) && pair.Item2 != null)
					{
						args[i] = string.Format(LocaleHelper.GetText(pair.Item1), pair.Item2);
					}
					else if (!string.IsNullOrEmpty(pair.Item1))
					{
						args[i] = LocaleHelper.GetText(pair.Item1);
					}
					else
					{
						args[i] = string.Empty;
					}
				}
				ApplyText(string.Format(_formattedBase, args));
			}
		}

		protected virtual void ApplyText(string text)
		{
			// The lookup is skipped once either component has been found. A Text takes precedence
			// over a TMP_Text.
			if (_text == null && _tmpText == null)
			{
				_text = GetComponent<Text>();
				_tmpText = GetComponent<TMP_Text>();
			}

			if (_text != null)
			{
				_text.text = text;
			}
			else
			{
				_tmpText.text = text;
			}
		}
	}
}
