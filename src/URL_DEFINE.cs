/*
 * Base server address plus a servlet path to append to it.
 */
using UnityEngine;

public class URL_DEFINE {
    public const string URL = "http://203.0.113.69:8080/Server/";
    public const string STRING_CONTENT_SERVLET = "StringContentServlet.do";
}
