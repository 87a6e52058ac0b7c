/*
 * Returns the MD5 hash of a string's UTF-8 bytes as 32 lowercase hexadecimal characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class Md5
{
    public static string Md5Sum(string strToEncrypt)
    {
        byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
        return BitConverter.ToString(hashBytes).Replace("-", "").ToLower();
    }
}
