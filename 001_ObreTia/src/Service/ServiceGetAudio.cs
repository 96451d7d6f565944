/*
 * Holds the data contracts for the getAudio action: ServiceGetAudio is serialized as the request,
 * and ServiceGetAudioResult is filled from the reply by DataContractJsonSerializer. Because
 * [DataMember] sits on the private fields, the JSON keys are the field names, such as audioId and
 * convertStatus, not the property names. The properties only wrap those fields, so renaming a
 * field changes the wire format while renaming a property does not. Members without an explicit
 * Order are written in alphabetical order, which here matches the declaration order.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
namespace ObreTia.Service {
    [DataContract]
    class ServiceGetAudio {
        /// <summary>
        /// The only key sent in the getAudio request; it must match the server's field name
        /// exactly, including case.
        /// </summary>
        [DataMember]
        private Int64 audioId;

        public Int64 AudioId {
            get { return audioId; }
            set { audioId = value; }
        }
    }

    [DataContract]
    class AudioConvertInfo {
        /// <summary>
        /// Any of these keys missing from the reply leaves the field at its default, 0 or null, so
        /// a zero status cannot be told apart from an absent one.
        /// </summary>
        [DataMember]
        private Int32 convertStatus;
        [DataMember]
        private Int64 convertedDuration;
        [DataMember]
        private String convertedFile;
        [DataMember]
        private Int64 convertedSize;
        /// <summary>
        /// The time and size fields are Int64, while the status and index fields are Int32; a reply
        /// value that does not fit its field's type cannot be read into it.
        /// </summary>
        [DataMember]
        private Int64 createTime;
        [DataMember]
        private Int32 estimateStatus;
        [DataMember]
        private String id;
        [DataMember]
        private Int32 indexNo;
        [DataMember]
        private Int32 lastBlock;
        [DataMember]
        private String orderId;
        [DataMember]
        private Int64 originalDuration;
        [DataMember]
        private String originalFile;
        [DataMember]
        private Int64 originalSize;
        [DataMember]
        private Int64 transEndTime;
        [DataMember]
        private Int64 transStartTime;
        [DataMember]
        private Int32 transcriptStatus;
        [DataMember]
        private Int32 uploadStatus;
        [DataMember]
        private Int64 uploadTime;

        public Int32 ConvertStatus {
            get { return convertStatus; }
            set { convertStatus = value; }
        }

        public Int64 ConvertedDuration {
            get { return convertedDuration; }
            set { convertedDuration = value; }
        }

        public String ConvertedFile {
            get { return convertedFile; }
            set { convertedFile = value; }
        }

        public Int64 ConvertedSize {
            get { return convertedSize; }
            set { convertedSize = value; }
        }

        public Int64 CreateTime {
            get { return createTime; }
            set { createTime = value; }
        }
        public Int32 EstimateStatus {
            get { return estimateStatus; }
            set { estimateStatus = value; }
        }

        public String Id {
            get { return id; }
            set { id = value; }
        }
        public Int32 IndexNo {
            get { return indexNo; }
            set { indexNo = value; }
        }
        public Int32 LastBlock {
            get { return lastBlock; }
            set { lastBlock = value; }
        }

        public String OrderId {
            get { return orderId; }
            set { orderId = value; }
        }
        public Int64 OriginalDuration {
            get { return originalDuration; }
            set { originalDuration = value; }
        }
        public String OriginalFile {
            get { return originalFile; }
            set { originalFile = value; }
        }

        public Int64 OriginalSize {
            get { return originalSize; }
            set { originalSize = value; }
        }

        public Int64 TransEndTime {
            get { return transEndTime; }
            set { transEndTime = value; }
        }
        public Int64 TransStartTime {
            get { return transStartTime; }
            set { transStartTime = value; }
        }

        public Int32 TranscriptStatus {
            get { return transcriptStatus; }
            set { transcriptStatus = value; }
        }

        public Int32 UploadStatus {
            get { return uploadStatus; }
            set { uploadStatus = value; }
        }
        public Int64 UploadTime {
            get { return uploadTime; }
            set { uploadTime = value; }
        }
    }

    [DataContract]
    class ServiceGetAudioResult : ServiceResult {
        /// <summary>
        /// The reply's content key holds a nested object decoded into AudioConvertInfo; if the key
        /// is absent or null, Content stays null, and callers must check for that before reading
        /// any of its fields.
        /// </summary>
        [DataMember]
        private AudioConvertInfo content;

        public AudioConvertInfo Content {
            get { return content; }
            set { content = value; }
        }
    }
}
