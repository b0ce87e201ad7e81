using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Newtonsoft.Json;

/// <summary>
/// Customer (client) record sent inside CreateCustomRequestData; every field is a plain string or
/// int, so dates such as ReminderTime and CreatedOn travel as text and are never parsed here.
/// </summary>
public class ClientData
{
    public ClientData()
    {}
    public string GUID { get; set; }
    public string Name { get; set; }//客户名称 中文
    public string Category { get; set; }//分类
    public string HouseName { get; set; }//房产名称
    public string HouseAddress { get; set; }//房产地址
    public int HouseAreaSquareMeter { get; set; }//使用面积 平方米
    public string HouseType { get; set; }//户型
    public string WeiXin { get; set; }//微信
    public string PhoneNumber { get; set; }//手机号码
    public string ReminderTime { get; set; }//客户回访提醒
    public string ReminderContent { get; set; } //提醒内容
    public string CreatedOn { get; set; } //创建时间
    public string Country { get; set; }//国家
    public string Provience { get; set; }//省份
    public string City { get; set; }//市
    public string ContactName { get; set; }//联系人
}
