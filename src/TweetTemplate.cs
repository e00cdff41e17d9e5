public class TweetTemplate
    {
        public string id; //id
        public string user_id; //USER ID
        public string created_at; //Date of the TWEET
		public string text; //Tweet text
		public string source; //Client Name
		public string in_reply_to_status_id;//Tweet In Reply To another Tweet
        public string in_reply_to_user_id;//Another User Id
        public string in_reply_to_screen_name;//Another User screen name
        public string geo;
        public string place;
        public string lang;
		public int retweet_count;
		public int favorite_count;
    }
