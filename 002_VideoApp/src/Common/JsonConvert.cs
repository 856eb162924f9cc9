/*
 * Generic wrappers over Newtonsoft.Json. GetStr turns a T into JSON text, and GetText reads JSON
 * text back into a T.
 */
using Newtonsoft.Json;
using System;

namespace VideoApp.Common
{
    public class JsonConvert<T>
    {
        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string GetStr(T t)
        {
            try
            { 
                // Inside this generic class, the bare name JsonConvert means Newtonsoft's
                // non-generic class, because the two differ in type-parameter count.
                return JsonConvert.SerializeObject(t);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T GetText(string data)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(data);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


    }
}
