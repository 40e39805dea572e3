/*
 * Looks up UI strings by code in a fixed table. It returns the first entry when the system
 * language is Russian and the second otherwise. Unknown codes come back unchanged.
 */
using System;
using UnityEngine;

public static class Localizator {
	public class Trans{
		public String code;
		public String[] val;

		public Trans(String _code, String[] _val){
			code = _code;
			val = _val;
		}
	}
	public static Trans[] translations = new Trans[]{
		new Trans ("choose", new String[]{"Выбери жидкость","Choose liquid"}),
		new Trans ("ok", new String[]{"ОК","OK"}),
		new Trans ("close", new String[]{"Закрыть","Close"}),
		new Trans ("watch", new String[]{"Посмотри видео и открой жидкость?","Watch video and unlock liquid?"})
	};

	public static string s (String s) {
		for(int i = 0; i<translations.Length;i++){
			if(translations[i].code == s){

				if(Application.systemLanguage == SystemLanguage.Russian)
				{
					return translations[i].val[0];	
				}else{
					return translations[i].val[1];	
				}
			}
		}
		// An unknown key echoes back, so a missing translation shows its code.
		return s;
	}
}
