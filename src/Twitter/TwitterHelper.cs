using System.Collections;
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Collections.Generic;
using Localization;


namespace Twitter {
    public class TwitterHelper {    
        public static string consumerKey = "YOUR_CONSUMER_KEY";
        public static string consumerSecret = "YOUR_CONSUMER_SECRET";
        
        public static IEnumerator ShareLastPicture() {
			yield return null;
        }

        public static string GetMediaID(string uploadResponse) {
            int pos = uploadResponse.IndexOf("\"media_id\":", 0);
            // An answer without the id, an error for instance, gives null.
            if (pos < 0) {
                return null;
            }
            // 11 is the length of "media_id" with its quotes and colon.
            pos += 11;

            // The id ends at the next comma, or at the closing brace when it is the last field, e.g.
            // {"media_id":123,...} and {...,"media_id":123} give "123".
            int endpos = uploadResponse.IndexOfAny(new char[] { ',', '}' }, pos);

            return uploadResponse.Substring(pos, endpos - pos);
        }
    }
}
