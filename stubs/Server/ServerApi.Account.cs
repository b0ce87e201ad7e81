// Account routes of the server stand-in: version, sign-in, verification codes, licence, profile,
// membership. The licence service refuses every code, no device holds a licence, and no payment
// completes, so no sign-in passes and no account becomes a member.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace HouseLayoutServer
{
    public partial class ServerApi
    {
        /// <summary>
        /// The licence check: the stand-in knows no valid licence, so it answers with the refusal.
        /// </summary>
        private static string LicenceRefusal(string licenceCode)
        {
            return string.IsNullOrEmpty(licenceCode) ? "该账号没有有效的授权码" : "授权码无效或已过期";
        }

        private static bool ValidPhone(string phone)
        {
            return Regex.IsMatch(phone ?? string.Empty, "^1[0-9]{10}$");
        }

        private bool CodeMatches(JObject r)
        {
            string code;
            return store.VerifyCodes.TryGetValue(Str(r, "PhoneNumber"), out code) && code == Str(r, "VerifyCode");
        }

        [Api]
        private JObject CheckVersion(JObject r)
        {
            JObject latest = (JObject)store.Service["LatestVersion"];
            bool found = Int(r, "AppInternalVersion") < (int)latest["InternalVersion"];
            return Ok(new JObject { ["HasFound"] = found, ["LatestAppVersionInfo"] = latest.DeepClone() });
        }

        [Api]
        private JObject DeviceAutoLogin(JObject r)
        {
            JObject device;
            if (!store.Devices.TryGetValue(Str(r, "DeviceID"), out device))
                return Fail("该设备未登录,请重新登录");
            return Fail(LicenceRefusal((string)device["LicenseCode"]));
        }

        [Api]
        private JObject MultiDeviceLogin(JObject r)
        {
            if (!ValidPhone(Str(r, "PhoneNumber")))
                return Fail("请输入正确的手机号码");
            if (!CodeMatches(r))
                return WrongCode();
            return Fail(LicenceRefusal(Str(r, "LicenseCode")));
        }

        /// <summary>
        /// No SMS goes out: the code is handed back as a test account's (IsFake).
        /// </summary>
        [Api]
        private JObject SendPhoneVerifyCode(JObject r)
        {
            string phone = Str(r, "PhoneNumber");
            if (!ValidPhone(phone))
                return Fail("请输入正确的手机号码");
            string code = random.Next(100000, 1000000).ToString();
            store.VerifyCodes[phone] = code;
            return Ok(new JObject { ["IsFake"] = true, ["VerificationCode"] = code });
        }

        /// <summary>
        /// Creates the account and binds this device to it, without a licence.
        /// </summary>
        [Api]
        private JObject DeviceRegister(JObject r)
        {
            string phone = Str(r, "PhoneNumber");
            if (!ValidPhone(phone))
                return Fail("请输入正确的手机号码");
            if (!CodeMatches(r))
                return WrongCode();
            if (store.Customers.Values.Any(c => (string)c["MobilePhoneNumber"] == phone))
                return Fail("该手机号已注册,请直接登录");
            JObject customer = store.Customer(store.NewID());
            customer["MobilePhoneNumber"] = phone;
            customer["InvitationCode"] = Str(r, "InvitationCode");
            store.Devices[Str(r, "DeviceID")] = new JObject { ["CustomerID"] = customer["CustomerID"], ["LicenseCode"] = null };
            return Ok();
        }

        [Api]
        private JObject DeviceLogoff(JObject r)
        {
            JObject device;
            if (store.Devices.TryGetValue(Str(r, "DeviceID"), out device) && (int)device["CustomerID"] == Int(r, "CustomerID"))
                store.Devices.Remove(Str(r, "DeviceID"));
            return Ok();
        }

        [Api]
        private JObject ResetAndAgainBindLicense(JObject r)
        {
            if (Account(r) == null)
                return NotSignedIn();
            return Fail(LicenceRefusal(Str(r["LoginParameter"] as JObject ?? new JObject(), "LicenseCode")));
        }

        [Api]
        private JObject IsLogEnabled(JObject r)
        {
            return Ok((bool)store.Service["LogEnabled"]);
        }

        [Api]
        private JObject GetCustomerInfo(JObject r)
        {
            JObject customer = Account(r);
            return customer == null ? NotSignedIn() : Ok(new JArray(customer.DeepClone()));
        }

        /// <summary>
        /// The head image and company logo keys name uploaded files without their extension.
        /// </summary>
        [Api]
        private JObject UpdateCustomerInfo(JObject r)
        {
            JObject customer = Account(r);
            if (customer == null)
                return NotSignedIn();
            var files = SaveFiles(r);
            string path;
            if (Str(r, "Nickname").Length > 0)
                customer["NickName"] = Str(r, "Nickname");
            customer["PersonalCompanyName"] = Str(r, "PersonalCompanyName");
            if (files.TryGetValue(Str(r, "PersonalHeadImageKey"), out path))
                customer["ImageUrl"] = store.FileUrl(path);
            if (files.TryGetValue(Str(r, "PersonalCompanyLogoKey"), out path))
                customer["PersonalCompanyLogoUrl"] = store.FileUrl(path);
            return Ok();
        }

        /// <summary>
        /// The client's CustomerIdentity: 1 homeowner, 2 office, 3 factory, 4 dealer.
        /// </summary>
        [Api]
        private JObject UpdateIdentityType(JObject r)
        {
            JObject customer = Account(r);
            if (customer == null)
                return NotSignedIn();
            int identity = Int(r, "IdentityType");
            if (r["IdentityType"] == null || r["IdentityType"].Type == JTokenType.Null || identity < 1 || identity > 4)
                return Fail("请选择身份");
            customer["IdentityType"] = identity;
            return Ok();
        }

        [Api]
        private JObject UpdateIdentityName(JObject r)
        {
            JObject customer = Account(r);
            if (customer == null)
                return NotSignedIn();
            if (Str(r, "CustomerBasicInfoName").Trim().Length == 0)
                return Fail("姓名不能为空");
            customer["CustomerBasicInfoName"] = Str(r, "CustomerBasicInfoName").Trim();
            return Ok();
        }

        [Api]
        private JObject UpdateIdentityAddress(JObject r)
        {
            JObject customer = Account(r);
            if (customer == null)
                return NotSignedIn();
            if (Str(r, "CustomerAddressDetail").Trim().Length == 0)
                return Fail("代理区域不能为空");
            customer["AddressDetail"] = Str(r, "CustomerAddressDetail").Trim();
            return Ok();
        }

        [Api]
        private JObject UpdateRangeType(JObject r)
        {
            JObject customer = Account(r);
            if (customer == null)
                return NotSignedIn();
            int range = Int(r, "ToRangeType");
            if (!customer["CustomerSupportRangeTypes"].Values<int>().Contains(range))
                return Fail("当前账号不支持该类型");
            customer["CurrentRangeType"] = range;
            return Ok();
        }

        /// <summary>
        /// The registration gift is a trial membership, which the stand-in does not grant.
        /// </summary>
        [Api]
        private JObject GetRegisterGiftPack(JObject r)
        {
            return Account(r) == null ? NotSignedIn() : Fail("注册礼包活动已结束");
        }

        [Api]
        private JObject SetRegisterGiftPackRead(JObject r)
        {
            JObject customer = Account(r);
            if (customer == null)
                return NotSignedIn();
            customer["IsReadRegisterGiftPack"] = true;
            return Ok();
        }

        [Api]
        private JObject GetUpgradeFeeConfs(JObject r)
        {
            return Ok(store.Service["FeeConfs"].DeepClone());
        }

        /// <summary>
        /// Opens an unpaid order; its status pages (PaymentStatus) never report it paid.
        /// </summary>
        [Api]
        private JObject MemberShipGetQCUrl(JObject r)
        {
            if (Account(r) == null)
                return NotSignedIn();
            JToken fee = store.Service["FeeConfs"].FirstOrDefault(f => (int)f["PeriodType"] == Int(r, "PeriodType"));
            if (fee == null)
                return Fail("会员套餐不存在");
            int id = store.NewID();
            store.PaymentOrders.Add(new JObject
            {
                ["ID"] = id,
                ["CustomerID"] = Int(r, "CustomerID"),
                ["PeriodType"] = fee["PeriodType"],
                ["FeeAmount"] = fee["FeeAmount"],
                ["Status"] = 2,
                ["CreatedOn"] = ServerStore.Now()
            });
            return Ok(new JObject
            {
                ["QCUrl"] = store.TextureUrl("qrcode"),
                ["ProcessQueryUrl"] = store.FileUrl("pay/query/" + id),
                ["ProcessManualQueryUrl"] = store.FileUrl("pay/manual/" + id)
            });
        }

        /// <summary>
        /// GET pay/query/{order} and pay/manual/{order}: 2 = waiting for payment. Nothing here takes
        /// a payment, so an order never reaches 1 (paid).
        /// </summary>
        public JObject PaymentStatus(string path)
        {
            int id;
            int.TryParse(path.Substring(path.LastIndexOf('/') + 1), out id);
            JObject order = store.PaymentOrders.FirstOrDefault(o => (int)o["ID"] == id);
            if (order == null)
                return new JObject { ["IsSuccess"] = false, ["ErrorMessage"] = "订单不存在" };
            return new JObject
            {
                ["IsSuccess"] = true,
                ["ErrorMessage"] = string.Empty,
                ["JsonResult"] = new JObject { ["Status"] = order["Status"], ["StatusDescription"] = "等待支付" }
            };
        }

        [Api]
        private JObject GetReminders(JObject r)
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            var reminders = store.Service["Reminders"].Where(m => !Bool(r, "IsOnlyPopup")
                || ((bool)m["IsPopup"] && string.CompareOrdinal((string)m["PopupStartDate"], today) <= 0 && string.CompareOrdinal((string)m["PopupEndDate"], today) >= 0));
            JObject page = Paged(reminders, r, "Reminders", 10);
            page["ArchivedIDs"] = new JArray();
            return Ok(page);
        }

        [Api]
        private JObject GetCompanyMiniLogos(JObject r)
        {
            return Ok(store.Service["Logos"].DeepClone());
        }
    }
}
