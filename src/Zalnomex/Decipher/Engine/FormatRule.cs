/*
 * Holds one find/replace rule: ID, title and group, a find pattern with RegexOptions, a replace
 * pattern, sample text, two hide flags, and create and modify dates. The Regex is built on the
 * first read of RegularExpression, always with RegexOptions.Compiled added, and then cached.
 * Setting FindPattern or ExpressionOptions clears that cache. The replace pattern is unescaped
 * once when set and kept alongside the raw form.
 */
using System;
using System.Text.RegularExpressions;

namespace Zalnomex.Decipher.Engine
{
	public class FormatRule
	{
		protected int       _ID;
		protected string    _Title;
		protected string    _Group;
		protected string    _FindPattern;
		protected string    _ReplacePattern;
		protected string    _SampleText;
		protected DateTime  _dateCreate;
		protected DateTime  _dateModify;
		protected Regex     _regex;
		/// <summary>
		/// Null until ReplacePattern is first set; a null replace pattern stores an empty string
		/// here instead.
		/// </summary>
		protected string    _ReplacePatternUnescaped = null;

		protected bool                       _HideStrings         = true;
		protected bool                       _HideComments        = true;
		/// <summary>
		/// Matching is case-insensitive by default.
		/// </summary>
		protected RegexOptions               _ExpressionOptions   = RegexOptions.IgnoreCase;

		public FormatRule()
		{
		}

		public int ID
		{
			get
			{
				return _ID;
			}
			set
			{
				_ID = value;
			}
		}

		public string Title
		{
			get
			{
				return _Title;
			}
			set
			{
				_Title = value;
			}
		}

		public string Group
		{
			get
			{
				return _Group;
			}
			set
			{
				_Group = value;
			}
		}

		public string FindPattern
		{
			get
			{
				return _FindPattern;
			}
			set
			{
				_FindPattern = value;
				// Clearing the cache makes the next RegularExpression read rebuild with the new
				// pattern.
				_regex = null;
			}
		}

		public string ReplacePattern
		{
			get
			{
				return _ReplacePattern;
			}
			set
			{
				_ReplacePattern = value;

				if (_ReplacePattern == null)
				{
					_ReplacePatternUnescaped = string.Empty;
					return;
				}

				// Unescape turns escape sequences into characters, so \t becomes a tab. A
				// malformed escape throws here, after _ReplacePattern has already been stored.
				_ReplacePatternUnescaped = Regex.Unescape(_ReplacePattern);
			}
		}

		public string ReplacePatternUnescaped
		{
			get
			{
				return _ReplacePatternUnescaped;
			}
		}

		public string SampleText
		{
			get
			{
				return _SampleText;
			}
			set
			{
				_SampleText = value;
			}
		}

		public bool HideStrings
		{
			get
			{
				return _HideStrings;
			}
			set
			{
				_HideStrings = value;
			}
		}

		public bool HideComments
		{
			get
			{
				return _HideComments;
			}
			set
			{
				_HideComments = value;
			}
		}

		public RegexOptions ExpressionOptions
		{
			get
			{
				return _ExpressionOptions;
			}
			set
			{
				_ExpressionOptions = value;
				// Options are fixed inside a built Regex, so the cache must be dropped for a
				// change to take effect.
				_regex = null;
			}
		}

		public Regex RegularExpression
		{
			get
			{
				if (_regex == null)
				{
					// Compiled adds build cost once but speeds repeated matching. A null or
					// invalid _FindPattern throws here on every read, because nothing gets cached.
					_regex = new Regex(_FindPattern, _ExpressionOptions | RegexOptions.Compiled);
				}

				return _regex;
			}
		}

		public DateTime CreateDate
		{
			get
			{
				return _dateCreate;
			}
			set
			{
				_dateCreate = value;
			}
		}

		public DateTime ModifyDate
		{
			get
			{
				return _dateModify;
			}
			set
			{
				_dateModify = value;
			}
		}
	}
}
