/*
 * Binds GetAudioLength from a native DLL, which receives the file path as an ANSI string, the
 * DllImport default.
 */
using System;
using System.Runtime.InteropServices;

using System.Runtime.Serialization.Json;
#pragma warning disable 0219   // 变量被赋值了，但是从来没有使用过它的值
namespace ObreTia {
    class MediaInfoGetter {
        [DllImport("AldeDexGetterU.dll", EntryPoint = "GetAudioLength")]
        public static extern Int32 GetAudioLength(String path);
    }
}
