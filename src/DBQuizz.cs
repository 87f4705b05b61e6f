/*
 * Plain data record for one quiz question: its text, one good answer, up to six bad answers, its
 * category and level, and image and author link strings.
 */
using UnityEngine;

public class DBQuizz
{
        public int QuizzID;
            public int CategoryID;
            public string Question;
            public string GoodAnswer;
            public string BadAnswer1;
            public string BadAnswer2;
            public string BadAnswer3;
            public string BadAnswer4;
            public string BadAnswer5;
            public string BadAnswer6;
            public int QuizzLevel;
            public string ImgSourceURL;
            public string AuthorName;
            public string AuthorURL;
            public string ImgURL;
}
