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
            // 11 is the length of "media_id" with its quotes and colon.
            pos += 11;

            // The id must be followed by a comma, e.g. {"media_id":123,...} gives "123".
            int endpos = uploadResponse.IndexOf(',', pos);

            string str = uploadResponse.Substring(pos, endpos - pos);
            return str;
        }
    }
}
