/*
 * Holds a password with its salt, a hash count and a hash type; it has no behavior.
 */
using System;

using vrms5cli;

//////////////////////////////////
///     クライアント　
//////////////////////////////////
/**
* パスワード情報構造体
* @ingroup vrms5lite_group
*/
public class V5PasswdInfoCli
{
    public String passwd;
    public String salt;
    public UInt32 hashCount;
    public V5HashType_tag hashType;
};
