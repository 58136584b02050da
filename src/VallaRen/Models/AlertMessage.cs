/*
 * Holds one alert message read from JSON and derives display values from it: a relative creation
 * label, a status icon and an opacity. The creation label is computed from CreatedAt on first read
 * and cached in a private field, so CreatedAt should be set before MessageCreated is read. The
 * icon depends on MessageRead and the Acknowledged response, and the opacity on MessageRead alone.
 * Equality compares the data fields, while the hash uses only BatchId.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace VallaRen.Models
{
    public class AlertMessage : Abstractions.TableData
    {
        /// <summary>
        /// Stays null until MessageCreated first sees a CreatedAt value; after that the cached text
        /// is returned even if CreatedAt changes.
        /// </summary>
        private string messageCreated = null;
        [JsonProperty("message")]
        public string Text { get; set; }

        [JsonProperty("subject")]
        public string Title { get; set; }

        public bool? Complete { get; set; }

        [JsonProperty("responseText")]
        public string Acknowledged { get; set; }

        [JsonProperty("company")]
        public string Company { get; set; }

        [JsonProperty("notificationBatchId")]
        public int BatchId { get; set; }

        [JsonProperty("expirationUtc")]
        public DateTime? ExpiresAt { get; set; }

        [JsonProperty("createdUtc")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("respondedUtc")]
        public DateTime? RespondedTime { get; set; }

        [JsonProperty("messageRead")]
        public bool MessageRead { get; set; }

        public string MessageCreated
        {
            get
            {
                if (messageCreated == null)
                {
                    if (CreatedAt.HasValue)
                    {
                        DateTime utcTime = (DateTime)CreatedAt;
                        TimeZoneInfo zone = TimeZoneInfo.Local;
                        DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, zone);
                        // Compares local calendar dates: a message created at 23:30 yesterday
                        // gives a one-day difference and "Yesterday"; one created today gives the
                        // short time pattern, and anything older or later gives the short date
                        // pattern.
                        if (DateTime.Today - localTime.Date == TimeSpan.FromDays(1))
                        {
                            messageCreated = "Yesterday";
                        }
                        else if (localTime.Date == DateTime.Now.Date)
                            messageCreated = localTime.ToString("t");
                        else
                            messageCreated = localTime.ToString("d");
                    }
                }

                return messageCreated;
            }
        }

        private static ImageSource acknowledged = ImageSource.FromResource(App.ImageNameFromResource("ic_ack_accepted@3x.png"));

        private static ImageSource notAcknowledged = ImageSource.FromResource(App.ImageNameFromResource("ic_ack_decline@3x.png"));

        private static ImageSource notRead = ImageSource.FromResource(App.ImageNameFromResource("ic_ack_pending@3x.png"));

        public ImageSource MarkRead { get; set; }
        /// <summary>
        /// Unread or unanswered messages show the pending icon; a read message answered "yes" in
        /// any letter case shows the accepted icon, and any other answer shows the declined icon.
        /// </summary>
        public ImageSource MarkComplete => !MessageRead ? notRead : Acknowledged == null ? notRead : Acknowledged.ToLower() == "yes" ? acknowledged : notAcknowledged;

        private const double MessageUnreadOpacity = 1.0;
        private const double MessageReadOpacity = 0.6;

        public double AlertOpacity => !MessageRead ? MessageUnreadOpacity : MessageReadOpacity;

        public override bool Equals(object obj)
        {
            if (!(obj is AlertMessage))
                return false;
            AlertMessage a = (AlertMessage)obj;
            return this.Text == a.Text &&
                   this.Title == a.Title &&
                   this.Complete == a.Complete &&
                   this.Acknowledged == a.Acknowledged &&
                   this.Company == a.Company &&
                   this.BatchId == a.BatchId &&
                   this.ExpiresAt == a.ExpiresAt &&
                   this.CreatedAt == a.CreatedAt &&
                   this.RespondedTime == a.RespondedTime &&
                   this.MessageRead == a.MessageRead;
        }
        public override int GetHashCode()
        {
            // Hashing only BatchId keeps equal messages on equal hashes, because Equals also
            // requires a matching BatchId.
            return this.BatchId.GetHashCode();
        }

        /// <summary>
        /// Shared instance with every property at its default, so Text, Title and CreatedAt are
        /// null.
        /// </summary>
        public static readonly AlertMessage NullAlertMessage = new AlertMessage();
    }
}
