/*
 * Holds the settings of one subtitle track as plain get/set properties over private fields, with
 * no checks or other logic of its own.
 */
namespace SubtitleCreator
{
	public class SubtitleDescription
	{
		string _Filename, _ShortLanguageCode, _Language, _Desc;
		bool _IsPresent, _TurnOnByDefault;
		int _LanguageExtension;

		public SubtitleDescription()
		{
			// A new description is an English ("en") track with language extension 1, marked not
			// present; _TurnOnByDefault keeps the field default false.
			_Filename=""; _ShortLanguageCode="en"; _Language="English"; _Desc=""; _LanguageExtension=1; _IsPresent=false;
		}

		public string Filename
		{
			get {return _Filename;}
			set {_Filename=value;}
		}
		public string ShortLanguageCode
		{
			get {return _ShortLanguageCode;}
			set {_ShortLanguageCode=value;}
		}
		public string Language
		{
			get {return _Language;}
			set {_Language=value;}
		}
		public string Desc
		{
			get {return _Desc;}
			set {_Desc=value;}
		}
		public bool IsPresent
		{
			get {return _IsPresent;}
			set {_IsPresent=value;}
		}
		public int LanguageExtension
		{
			get {return _LanguageExtension;}
			set {_LanguageExtension=value;}
		}
		public bool TurnOnByDefault
		{
			get {return _TurnOnByDefault;}
			set {_TurnOnByDefault=value;}
		}
	}
}
