/*
 * Holds the data contracts for the uploadFilePart action. The request carries the audio id, block
 * index, last-block flag and encrypt flag as JSON, while the block bytes travel separately. The
 * reply's content reports the server's upload state for that audio.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
#pragma warning disable 0219   // 变量被赋值了，但是从来没有使用过它的值
namespace ObreTia.Service {
    //////////////////////////////////////////////提交各部分的结果///////////////////////////////
    [DataContract]
    class ServiceUploadFilePart {
        [DataMember]
        private Int64 audioId;
        [DataMember]
        private Int32 blockIndex;
        /// <summary>
        /// isLastBlock and encrypt are Int32, so they are sent as JSON numbers, not as booleans.
        /// </summary>
        [DataMember]
        private Int32 isLastBlock;
        [DataMember]
        private Int32 encrypt;
        /// <summary>
        /// Without [DataMember], the serializer skips this field inside a [DataContract] type;
        /// BelbeZaASRClient.UploadFilePart sends it as the binary body instead.
        /// </summary>
        private Byte[] content;

        public Int64 AudioId {
            get { return audioId; }
            set { audioId = value; }
        }

        public Int32 BlockIndex {
            get { return blockIndex; }
            set { blockIndex = value; }
        }

        public Int32 IsLastBlock {
            get { return isLastBlock; }
            set { isLastBlock = value; }
        }

        public Int32 Encrypt {
            get { return encrypt; }
            set { encrypt = value; }
        }

        public Byte[] Content {
            get { return content; }
            set { content = value; }
        }
    }

    /// <summary>
    /// Filled from the reply's content object; any key the reply omits leaves its field at 0.
    /// </summary>
    [DataContract]
    class UploadStatusInfo {
        [DataMember]
        private Int64 blockSize;
        [DataMember]
        private Int32 lastIndex;
        [DataMember]
        private Int64 uploadedSize;

        public Int64 BlockSize {
            get { return blockSize; }
            set { blockSize = value; }
        }

        public Int32 LastIndex {
            get { return lastIndex; }
            set { lastIndex = value; }
        }

        public Int64 UploadedSize {
            get { return uploadedSize; }
            set { uploadedSize = value; }
        }

    }

    [DataContract]
    class ServiceUploadFilePartResult : ServiceResult {
        [DataMember]
        private UploadStatusInfo content;
        public UploadStatusInfo Content {
            get { return content; }
            set { content = value; }
        }
    }
}
