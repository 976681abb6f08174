// Part of the stand-in for the Unity engine: WWWForm. data is url-encoded (application/x-www-form-urlencoded)
// while the form has only text fields, multipart/form-data once binary data is added; headers gives the
// matching Content-Type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        private readonly List<string> m_Names = new List<string>();
        private readonly List<byte[]> m_Values = new List<byte[]>();
        private readonly List<string> m_FileNames = new List<string>();
        private readonly List<string> m_Types = new List<string>();
        private readonly string m_Boundary;
        /// <summary>
        /// Nothing in this stub sets this to true, because it has no AddBinaryData, so data is
        /// always url-encoded and headers always gives application/x-www-form-urlencoded. Unity's
        /// WWWForm switches to multipart/form-data once AddBinaryData is called.
        /// </summary>
        private bool m_Multipart;

        public WWWForm()
        {
            m_Boundary = "UnityStandInBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        }

        public void AddField(string fieldName, string value)
        {
            AddField(fieldName, value, Encoding.UTF8);
        }

        public void AddField(string fieldName, string value, Encoding e)
        {
            m_Names.Add(fieldName);
            m_Values.Add(e.GetBytes(value ?? ""));
            m_FileNames.Add(null);
            m_Types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        /// Content-Type of the data.
        public Hashtable headers
        {
            get
            {
                Hashtable h = new Hashtable();
                h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                if (!m_Multipart)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        if (i > 0)
                            sb.Append('&');
                        sb.Append(WWW.EscapeURL(m_Names[i]));
                        sb.Append('=');
                        sb.Append(WWW.EscapeURL(Encoding.UTF8.GetString(m_Values[i])));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                MemoryStream ms = new MemoryStream();
                for (int i = 0; i < m_Names.Count; i++)
                {
                    Write(ms, "--" + m_Boundary + "\r\n");
                    Write(ms, "Content-Type: " + m_Types[i] + "\r\n");
                    if (m_FileNames[i] == null)
                        Write(ms, "Content-disposition: form-data; name=\"" + m_Names[i] + "\"\r\n\r\n");
                    else
                        Write(ms, "Content-disposition: form-data; name=\"" + m_Names[i] + "\"; filename=\"" + m_FileNames[i] + "\"\r\n\r\n");
                    ms.Write(m_Values[i], 0, m_Values[i].Length);
                    Write(ms, "\r\n");
                }
                Write(ms, "--" + m_Boundary + "--\r\n");
                return ms.ToArray();
            }
        }

        private static void Write(MemoryStream ms, string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            ms.Write(b, 0, b.Length);
        }
    }
}
