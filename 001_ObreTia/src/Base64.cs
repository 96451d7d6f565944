using System;
using System.Text;
namespace ObreTia {

	public sealed class Base64 {
	/// <summary>
	///  将字符串使用base64算法加密
	/// </summary>
	/// <param name="encode">编码类型</param>
	/// <param name="source">待加密的明文</param>
	/// <returns>加密后的字符串</returns>
		public static String EncodeBase64(Encoding encode, String source) {
			// GetBytes runs outside the try, so a null source throws here rather than falling back
			// to returning the input.
			Byte[] bytes = encode.GetBytes(source);
			String str = null;
			try {
				str = Convert.ToBase64String(bytes);
			} catch {
				// Fallback returns the input unencoded, so a caller cannot tell from the result
				// whether encoding took place.
				str = source;
			}return str;
		}

	/// <summary>
	/// 将字符串使用base64算法加密, 编码类型默认是uft-8
	/// </summary>
	/// <param name="source">带加密的字符</param>
	/// <returns>加密后的字符串</returns>
		public static String String2Base64String(String source) {
			return Base64.EncodeBase64(Encoding.UTF8,source);
		}

					
		/// <summary>
		/// 将byte数组使用base64算法加密 
		/// </summary>
		/// <param name="bytes">带加密的数组</param>
		/// <returns>加密后的字符串</returns>
		public static String Bytes2Base64String(Byte[] bytes) {
			// Returns null when conversion throws, for example when bytes is null, instead of
			// passing the exception on.
			String str = null;
			try {
				str = Convert.ToBase64String(bytes);
			}
			catch {}
			return str;
		}		

  		/// <summary>
		/// 将base64编码的字符串解码
		/// </summary>
		/// <param name="encode">编码类型</param>
		/// <param name="result">待解码的字符串</param>
		/// <returns>解码后的字符串</returns>
		public static String DecodeBase64(Encoding encode, String result) {
			String decode = "";
			// Invalid Base64 throws here, outside the try; only the later text decoding falls back
			// to returning the input.
			Byte[] bytes = Convert.FromBase64String(result);
			try {
				decode = encode.GetString(bytes);
			} catch {
				decode = result;
			}
			return decode;
		}

		/// <summary>
		/// 将base64编码的字符串解码
		/// </summary>
		/// <param name="base64str">待解码的字符</param>
		/// <returns>解码后的字符</returns>
		public static String Base64String2String(String base64str) {
			return DecodeBase64(Encoding.UTF8,base64str);
		}

		/// <summary>
		/// 将base64编码的字符串转换为byte 数组
		/// </summary>
		/// <param name="base64str">待解码的字符 </param>
		/// <returns>解码后的byte 数组</returns>
		public static byte[] Base64String2Bytes(String base64str) {
			// Throws FormatException on input that is not valid Base64; nothing is caught here.
			Byte[] bytes = Convert.FromBase64String(base64str);
			return bytes;
		}

	}
}
