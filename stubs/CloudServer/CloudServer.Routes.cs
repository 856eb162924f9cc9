// Stand-in for the meeting cloud: the REST routes the client (RestAPI, RestUris, LogUploader) calls, each
// answered from the state and the request. Errors are {"errorCode":N,"developerMessage":...} with the
// status and code the client maps (403 2001 bad login, 401 bad key or conference password, 404 unknown
// number, 400 700001 licence refused, ...).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace CloudStandIn
{
    public partial class CloudServer
    {
        private const string P = "/api/rest/v3/en/";

        private readonly Random mRandom = new Random();
        // verification codes sent "by SMS", by phone number without country code
        private readonly Dictionary<string, string> mCodes = new Dictionary<string, string>();
        private readonly Dictionary<string, QrTicket> mQrTickets = new Dictionary<string, QrTicket>();
        private readonly Dictionary<string, CloudAccount> mAccessTokens = new Dictionary<string, CloudAccount>();
        private readonly Dictionary<string, CloudAccount> mRefreshTokens = new Dictionary<string, CloudAccount>();
        private readonly Dictionary<string, CloudAccount> mThirdCodes = new Dictionary<string, CloudAccount>();
        private readonly Dictionary<long, JObject> mDeviceConfigs = new Dictionary<long, JObject>();
        private readonly Dictionary<string, HashSet<string>> mHands = new Dictionary<string, HashSet<string>>();

        private sealed class QrTicket
        {
            public CloudAccount Account;
        }

        /// <summary>The code last sent to this phone ("+cc-n" or n) by the verification-code route, or null.</summary>
        public string VerificationCodeFor(string phone)
        {
            lock (mLock)
            {
                string code;
                return mCodes.TryGetValue(normalizePhone(phone), out code) ? code : null;
            }
        }

        /// <summary>What the phone app does when its user scans a login QR code: binds the token to the account.</summary>
        public bool ScanQrCode(string token, string account)
        {
            lock (mLock)
            {
                giveIds();
                return scan(token ?? "", findAccount(account));
            }
        }

        /// <summary>What the third-party login page does: checks the account and hands out a login code (null: refused).</summary>
        public string AuthorizeThirdParty(string account, string password)
        {
            lock (mLock)
            {
                giveIds();
                return authorizeThird(account, password);
            }
        }

        /// <summary>Who has a hand up in a meeting (the di of hands up not yet down).</summary>
        public string[] RaisedHands(string meetingId)
        {
            lock (mLock)
            {
                HashSet<string> hands;
                return mHands.TryGetValue(meetingId ?? "", out hands) ? hands.ToArray() : new string[0];
            }
        }

        /// <summary>An uploaded file by name ("profilePicture/{userId}"), or null.</summary>
        public byte[] GetFile(string name)
        {
            lock (mLock)
            {
                byte[] data;
                return State.Files.TryGetValue(name, out data) ? data : null;
            }
        }

        private void addRoutes()
        {
            // ---- logins and logout
            route("PUT", P + "login", false, r => passwordLogin(r));
            route("PUT", P + "loginwithauth", false, r => passwordLogin(r));
            route("PUT", P + "anonymous/login", false, r =>
            {
                string name = (string)r.Json()["deviceDisplayName"];
                CloudAccount guest = new CloudAccount { Id = ++mNextId, DeviceId = ++mNextId, DisplayName = string.IsNullOrEmpty(name) ? "Guest" : name };
                guest.Account = "anonymous-" + guest.Id;
                guest.Number = guest.Id.ToString();
                return json(loginAnswer(guest, name));
            });
            route("PUT", P + "sdk/autoRegisterAndLogin", false, r =>
                State.SdkExtIds.Count > 0 && !State.SdkExtIds.Contains(r.Q("extId") ?? "")
                    ? error(403, 2001, "unknown app")
                    : json(loginAnswer(sdkAccount(r.Q("extId"), r.Q("externalUserId"), r.Q("displayName"), true), null)));
            route("PUT", "/api/rest/v1/en/sdk/edu/login", false, r =>
            {
                JObject body = r.Json();
                return json(loginAnswer(sdkAccount((string)body["enterpriseId"], (string)body["externalUserId"], (string)body["disPlayName"], true), null));
            });
            route("GET", P + "sdk/user", false, r =>
            {
                CloudAccount account = sdkAccount(r.Q("extId"), r.Q("externalUserId"), r.Q("displayName"), false);
                return account == null ? notFound("SDK user") : json(userInfo(account));
            });
            route("POST", P + "sdk/conference", false, r =>
            {
                CloudMeeting meeting = new CloudMeeting { Number = (++mNextId).ToString(), DisplayName = (string)r.Json()["meetingName"] };
                meeting.Id = meeting.Number;
                State.Meetings.Add(meeting);
                return json(new JObject { ["meetingNumber"] = meeting.Number });
            });
            route("PUT", P + "sdk/{uid}/logout", true, r => logout(r));
            route("PUT", P + "{uid}/logout", true, r => logout(r));

            // ---- room (device) logins; licences are never activated here
            route("PUT", "/api/rest/v3/bruce/loginv2", false, r => roomLogin((string)r.Json()["sn"]));
            route("PUT", P + "sdk/license/login", false, r => roomLogin((string)r.Json()["sn"]));
            route("PUT", "/api/rest/v3/bruce/soft/login", false, r => roomLogin((string)r.Json()["machineCode"]));
            route("POST", "/api/rest/v3/bruce/soft/activation", false, r => error(400, 700001, "licence activation refused"));
            route("POST", P + "sdk/license/activation", false, r => error(400, 700001, "licence activation refused"));
            route("PUT", P + "devices/{id}/reset", true, r =>
            {
                mSessions.Remove(r.Session.Key);
                return ok();
            });
            route("GET", "/currentDomain/*", false, r =>
            {
                bool known = r.Q("account") != null ? findAccount(r.Q("account")) != null
                    : findDevice(r.Q("sn") ?? r.Q("machinecode")) != null;
                return known ? json(new JObject { ["domain"] = HttpAddress }) : notFound("account or device");
            });

            // ---- QR code, assistant, phone-code and third-party logins
            route("GET", "/api/rest/v1/en/activity/qr/show", false, r =>
            {
                string token = Guid.NewGuid().ToString("N");
                mQrTickets[token] = new QrTicket();
                return json(new JObject { ["token"] = token, ["url"] = HttpAddress + "/qr/" + token });
            });
            route("GET", "/api/rest/v1/en/activity/qr/check", false, r =>
            {
                QrTicket ticket;
                if (!mQrTickets.TryGetValue(r.Q("token") ?? "", out ticket))
                    return notFound("QR token");
                return json(new JObject { ["token"] = r.Q("token"), ["status"] = ticket.Account == null ? "waiting" : "scanned" });
            });
            route("PUT", P + "iauth/qr/login", false, r =>
            {
                CloudAccount account = takeScanned((string)r.Json()["token"]);
                if (account == null)
                    return error(400, 90002, "QR code not scanned");
                JObject answer = loginAnswer(account, null);
                string access = Guid.NewGuid().ToString("N"), refresh = Guid.NewGuid().ToString("N");
                mAccessTokens[access] = account;
                mRefreshTokens[refresh] = account;
                answer["accessToken"] = access;
                answer["refreshToken"] = refresh;
                return json(answer);
            });
            route("POST", P + "iauth/oauth/check", false, r =>
            {
                CloudAccount account;
                return mAccessTokens.TryGetValue((string)r.Json()["accessToken"] ?? "", out account)
                    ? json(loginAnswer(account, null)) : error(400, 90002, "invalid access token");
            });
            route("POST", P + "iauth/oauth/refresh", false, r =>
            {
                CloudAccount account;
                string old = (string)r.Json()["refreshToken"] ?? "";
                if (!mRefreshTokens.TryGetValue(old, out account))
                    return error(400, 90003, "invalid refresh token");
                mRefreshTokens.Remove(old);
                string access = Guid.NewGuid().ToString("N"), refresh = Guid.NewGuid().ToString("N");
                mAccessTokens[access] = account;
                mRefreshTokens[refresh] = account;
                return json(new JObject
                {
                    ["accessToken"] = access, ["refreshToken"] = refresh, ["account"] = account.Account,
                    ["userDeviceId"] = account.DeviceId.ToString(), ["userId"] = account.Id.ToString()
                });
            });
            route("PUT", "/api/rest/v1/education/login", false, r =>
            {
                JObject body = r.Json();
                CloudAccount account = checkPassword((string)body["userName"], (string)body["password"]);
                return account == null ? error(403, 2001, "wrong account or password") : assistantAnswer(account);
            });
            route("PUT", "/api/rest/v1/education/qr/login", false, r =>
            {
                CloudAccount account = takeScanned((string)r.Json()["token"]);
                return account == null ? error(400, 90002, "QR code not scanned") : assistantAnswer(account);
            });
            route("POST", P + "verificationCode", false, r =>
            {
                string phone = (string)r.Json()["phone"];
                if (string.IsNullOrEmpty(phone))
                    return error(403, 2033, "no phone number");
                bool registered = findAccount(phone) != null;
                if (r.Q("action") == "register" && registered)
                    return error(403, 2032, "already registered");
                if (r.Q("action") == "resetpwd" && !registered)
                    return error(403, 2036, "not registered");
                mCodes[normalizePhone(phone)] = mRandom.Next(100000, 1000000).ToString();
                return ok();
            });
            route("GET", P + "verificationCode", false, r =>
            {
                string code;
                return mCodes.TryGetValue(normalizePhone(r.Q("phone")), out code) && code == r.Q("verificationCode")
                    ? ok() : error(403, 2034, "wrong verification code");
            });
            route("PUT", P + "iauth/phone/login", false, r => phoneLogin(r));
            route("PUT", P + "iauth/oauth/phone", false, r => phoneLogin(r));
            route("POST", P + "iauth/registerAndLogin", false, r =>
            {
                JObject body = r.Json();
                string phone = (string)body["loginIdentifier"];
                CloudAccount account = findAccount(phone);
                if (!takeCode(phone, (string)body["verificationCode"]))
                    return error(403, 2034, "wrong verification code");
                if (account == null)
                {
                    account = new CloudAccount
                    {
                        Account = phone, CellPhone = phone, Password = (string)body["password"],
                        DisplayName = (string)body["user"]?["displayName"] ?? phone
                    };
                    State.Accounts.Add(account);
                    giveIds();
                }
                return json(loginAnswer(account, (string)body["deviceDisplayName"]));
            });
            route("GET", "/api/rest/v1/thirdAuth/authorizationUrl", false, r => json(new JArray
            {
                new JObject { ["type"] = "standin", ["authorizationUrl"] = HttpAddress + "/api/rest/v1/thirdAuth/standin/authorize" }
            }));
            // third-party login and the token login (LXlogin) of a login page: both answer {"data": login}
            route("POST", "/api/rest/v1/thirdAuth/{type}/login", false, r =>
            {
                CloudAccount account;
                string code = (string)r.Json()["code"] ?? "";
                if (!mThirdCodes.TryGetValue(code, out account))
                    return error(400, 90003, "invalid code");
                mThirdCodes.Remove(code);
                JObject data = loginAnswer(account, null);
                data["indentity"] = account.Account;
                data["framerate"] = data["frameRate"] = 30;
                data["rxFramerate"] = data["rxFrameRate"] = 30;
                return json(new JObject { ["data"] = data });
            });

            // ---- what the client asks for after a login
            route("GET", "/api/rest/iauth/v5/en/user/base/info", true, r =>
                json(new JObject { ["virtualCellPhone"] = r.Session.Account == null || string.IsNullOrEmpty(r.Session.Account.CellPhone) }));
            route("GET", "/api/rest/clientConfg/v3/getUserServerConfig", true, r => json(serverConfig()));
            route("GET", "/api/rest/clientConfg/v3/getDeviceServerConfig", true, r => json(serverConfig()));
            route("GET", P + "getServerConfig", true, r => json(serverConfig()));
            route("GET", P + "clientcustomization", false, r => stateOr(r, new JObject()));
            route("GET", "/api/rest/css/v1/client/configs", true, r => stateOr(r, new JObject()));
            route("GET", P + "device/{id}/configs", true, r => json(deviceConfig(long.Parse(r.Arg("id")))));
            route("PUT", P + "device/{id}/configs", true, r =>
            {
                deviceConfig(long.Parse(r.Arg("id"))).Merge(r.Json());
                return ok();
            });
            route("GET", P + "devices/{id}/uicustomization", true, r => stateOr(r, new JObject()));
            route("GET", P + "user/{uid}/nemos", true, r => json(new JArray(State.Devices
                .Where(d => r.Session.Account != null && d.Owner == r.Session.Account.Account)
                .Select(d => new JObject { ["id"] = d.Id, ["displayName"] = d.Name, ["enterpriseId"] = d.EnterpriseId ?? "" }))));
            route("GET", P + "user/{uid}/cloudMeetingRooms", true, r => json(new JArray(State.Meetings
                .Where(m => string.IsNullOrEmpty(m.Owner) || m.Owner == owner(r.Session)).Select(meetingRoom))));
            route("PUT", P + "userprofile", true, r =>
            {
                string name = (string)r.Json()["fields"]?.FirstOrDefault()?["value"];
                if (!string.IsNullOrEmpty(name))
                {
                    if (r.Session.Account != null) r.Session.Account.DisplayName = name;
                    else r.Session.Device.Name = name;
                }
                return ok();
            });
            route("GET", "/api/rest/external/v1/en/exbuffet/device/enterpriseInfo", true, r => json(new JObject
            {
                ["enterpriseId"] = (r.Session.Account != null ? r.Session.Account.EnterpriseId : r.Session.Device.EnterpriseId) ?? ""
            }));
            route("GET", P + "userDeviceSitePathConfig", true, r => stateOr(r, new JObject()));
            route("POST", P + "userDeviceSitePathConfig", true, r => ok());
            route("DELETE", P + "userDeviceSitePathConfig", true, r => ok());
            route("GET", P + "netToolServer", true, r => json(new JObject { ["netToolServer"] = HttpAddress }));
            route("GET", P + "iauth/account/enterprise/config", false, r =>
                json(new JObject { ["enhancePassword"] = !string.IsNullOrEmpty(findAccount(r.Q("account"))?.EnterpriseId) }));
            // room follow-ups
            route("GET", P + "nemo/{id}", true, r =>
            {
                RoomDevice device = State.Devices.FirstOrDefault(d => d.Id.ToString() == r.Arg("id"));
                return device == null ? notFound("device") : json(new JObject
                {
                    ["id"] = device.Id, ["sn"] = device.Sn, ["name"] = device.Name, ["number"] = device.Number,
                    ["enterpriseId"] = device.EnterpriseId ?? ""
                });
            });
            route("GET", "/api/rest/v3/nemo/{id}/customizedfeatures", true, r => stateOr(r, new JArray()));
            route("GET", "/api/rest/v3/nemo/{id}/nemoconfig", true, r => stateOr(r, new JObject()));
            route("GET", "/api/rest/v1/en/bill/device/{sn}/access/left-time", true, r => findDevice(r.Arg("sn")) == null
                ? notFound("device")
                : json(new JObject { ["sn"] = r.Arg("sn"), ["leftTime"] = 0, ["expired"] = true, ["paid"] = false }));
            route("GET", "/api/rest/v1/scheduledevents/getEventsByDay", true, r => stateOr(r, new JArray()));
            route("GET", "/meetingSchduler/getNewScheduledEvent", true, r => stateOr(r, new JObject()));

            // ---- call URL info
            route("GET", "/api/rest/v4/en/callUrlInfoV2", true, r => answer(callInfoByNumber(r.Q("number")), "number"));
            route("GET", "/api/rest/v1/en/callUrlInfo/callUrlId/conference", true, r => answer(callInfoByNumber(r.Q("number")), "number"));
            route("GET", P + "sdk/callUrlInfo", true, r => answer(callInfoByNumber(r.Q("number")), "number"));
            route("GET", "/api/rest/v4/en/incomingcallUrlInfo", true, r => answer(callInfoByUrl(r.Q("callUrl") ?? ""), "call URL"));
            route("GET", P + "user/{userId}/meetingroom/callurl", true, r =>
            {
                CloudAccount account = State.Accounts.FirstOrDefault(a => a.Id.ToString() == r.Arg("userId"));
                return answer(account == null ? null : userInfo(account), "user");
            });
            route("GET", P + "meetingrooms/{shareCode}/callUrlInfo", true, r =>
            {
                CloudMeeting meeting = State.Meetings.FirstOrDefault(m => m.ShareCode == r.Arg("shareCode") || m.Number == r.Arg("shareCode"));
                return answer(meeting == null ? null : meetingInfo(meeting), "share code");
            });
            route("GET", P + "page/client/shareConference/info", true, r =>
            {
                CloudMeeting meeting = findMeeting(r.Q("conferenceNumber"));
                return meeting == null ? notFound("number") : json(new JObject
                {
                    ["conferenceNumber"] = meeting.Number, ["displayName"] = meeting.DisplayName,
                    ["shareCode"] = meeting.ShareCode ?? meeting.Number, ["shareUrl"] = HttpAddress + "/join/" + (meeting.ShareCode ?? meeting.Number)
                });
            });
            route("POST", "/api/rest/v1/en/activity/nemo/shareCode", false, r =>
            {
                CloudMeeting meeting = findMeeting(r.Q("number"));
                return meeting == null ? notFound("number") : json(new JObject
                {
                    ["number"] = meeting.Number, ["shareCode"] = meeting.ShareCode ?? meeting.Number,
                    ["url"] = HttpAddress + "/join/" + (meeting.ShareCode ?? meeting.Number)
                });
            });

            // ---- enterprise contacts and presence
            route("GET", "/api/rest/v6/contact/client/contact", true, r =>
                new CloudResponse { Body = contactsZip(), ContentType = "application/zip" });
            route("POST", P + "buffet/contacts3", true, r =>
            {
                // the body is [{"userID","enterpriseId","vs"}]: the version the client holds
                JArray held = null;
                try { held = JToken.Parse(r.Text) as JArray; } catch (Newtonsoft.Json.JsonException) { }
                int known = (int?)(held?.FirstOrDefault() as JObject)?["vs"] ?? 0;
                bool changed = known < State.ContactsVersion;
                return json(new JObject
                {
                    ["vs"] = State.ContactsVersion, ["changed"] = changed,
                    ["contacts"] = changed ? new JArray(State.Contacts.Select(c => new JObject
                    {
                        ["id"] = c.Id, ["uId"] = c.Id, ["number"] = c.Phone ?? "", ["name"] = c.Name,
                        ["url"] = c.CallUri ?? "", ["deviceType"] = c.ClientType ?? ""
                    })) : new JArray()
                });
            });
            route("GET", P + "presence/query", false, r => json(new JObject
            {
                ["PresenceInfoList"] = new JArray((r.Q("number") ?? "").Split(',').Where(n => n.Length > 0)
                    .Select(n => new JObject { ["id"] = n, ["state"] = online(n) ? "online" : "offline" }))
            }));

            // ---- cloud meeting rooms and conference control
            route("GET", P + "cloudMeetingRooms/number/{number}", true, r =>
            {
                CloudMeeting meeting = findMeeting(r.Arg("number"));
                return meeting == null ? notFound("number") : json(meetingRoom(meeting));
            });
            route("PUT", P + "cloudMeetingRooms/{id}", true, r =>
            {
                CloudMeeting meeting = State.Meetings.FirstOrDefault(m => m.Id == r.Arg("id"));
                if (meeting == null)
                    return notFound("meeting room");
                if (!string.IsNullOrEmpty(meeting.Owner) && meeting.Owner != owner(r.Session))
                    return error(403, 2018, "not the owner of the meeting room");
                JObject body = r.Json();
                meeting.DisplayName = (string)body["displayName"] ?? meeting.DisplayName;
                meeting.Password = (string)body["password"] ?? meeting.Password;
                return ok();
            });
            route("PUT", P + "cloudmeeting/validation", true, r =>
            {
                JObject body = r.Json();
                CloudMeeting meeting = findMeeting((string)body["number"]);
                if (meeting == null)
                    return notFound("number");
                return string.IsNullOrEmpty(meeting.Password) || meeting.Password == (string)body["passwd"]
                    ? ok() : error(401, 401, "wrong conference password");
            });
            route("POST", "/api/rest/v2/page/handup", true, r => hand(r, true));
            route("POST", "/api/rest/v2/page/handdown", true, r => hand(r, false));
            route("POST", "/api/rest/v2/page/mute", true, r => hand(r, false));
            route("POST", "/page/api/rest/v2/endMeeting", true, r =>
            {
                CloudMeeting meeting = findMeeting(r.Q("conferenceNo"));
                if (meeting == null)
                    return notFound("number");
                meeting.Ended = true;
                mHands.Remove(r.Q("meetingId") ?? "");
                return json(new JObject { ["meetingId"] = r.Q("meetingId"), ["conferenceNo"] = meeting.Number, ["ended"] = true });
            });
            route("GET", "/api/rest/v1/charge/conference/config/{number}", true, r =>
            {
                CloudMeeting meeting = findMeeting(r.Arg("number"));
                return meeting == null ? notFound("number") : json(new JObject
                {
                    ["meetingNumber"] = meeting.Number, ["onlyAllowScheduledCall"] = meeting.OnlyAllowScheduledCall
                });
            });
            route("POST", "/api/rest/v1/charge/conference/config/{number}", true, r =>
            {
                CloudMeeting meeting = findMeeting(r.Arg("number"));
                if (meeting == null)
                    return notFound("number");
                meeting.OnlyAllowScheduledCall = (bool?)r.Json()["onlyAllowScheduledCall"] ?? false;
                return ok();
            });
            // billing: nothing is paid for here
            route("GET", "/api/rest/v1/charge/ent-to-user/{number}/resource/session", false, r =>
            {
                CloudMeeting meeting = findMeeting(r.Arg("number"));
                return meeting == null ? notFound("number") : json(new JObject
                {
                    ["CloudMeetingData"] = new JObject { ["meetingNumber"] = meeting.Number, ["paid"] = false, ["maxParticipants"] = 0 }
                });
            });
            route("GET", P + "recording/authorization", true, r =>
                json(new JObject { ["confNumber"] = r.Q("confNumber"), ["authorized"] = false, ["reason"] = "unpaid" }));
            route("GET", P + "charge/storage", true, r => error(400, 3904, "no storage: unpaid"));
            route("GET", "/api/rest/v1/en/bill/enterprise/{id}/sk-ai-count", true, r =>
                json(new JObject { ["enterpriseId"] = r.Arg("id"), ["count"] = 0, ["paid"] = false }));

            // ---- account
            route("POST", P + "register", false, r =>
            {
                JObject body = r.Json();
                string phone = (string)body["user"]?["cellPhone"] ?? (string)body["loginIdentifier"];
                string email = (string)body["email"];
                if (findAccount((string)body["loginIdentifier"]) != null || findAccount(phone) != null)
                    return error(403, 2032, "already registered");
                if (!string.IsNullOrEmpty(email) && findAccount(email) != null)
                    return error(400, 600001, "e-mail in use");
                if (!takeCode(phone, (string)body["verificationCode"]))
                    return error(403, 2034, "wrong verification code");
                CloudAccount account = new CloudAccount
                {
                    Account = (string)body["loginIdentifier"] ?? phone, CellPhone = phone, Email = email,
                    Password = (string)body["password"], DisplayName = (string)body["user"]?["displayName"]
                };
                State.Accounts.Add(account);
                giveIds();
                return json(profile(account));
            });
            route("PUT", P + "password", false, r =>
            {
                JObject body = r.Json();
                CloudAccount account = findAccount((string)body["account"]);
                if (account == null)
                    return error(403, 2036, "not registered");
                string code = (string)body["verificationCode"];
                if (!string.IsNullOrEmpty(code) ? !takeCode(account.CellPhone ?? account.Account, code)
                        : account.Password != (string)body["password"])
                    return string.IsNullOrEmpty(code) ? error(403, 4104, "wrong password") : error(403, 2034, "wrong verification code");
                account.Password = (string)body["newPassword"];
                return ok();
            });
            route("PUT", P + "email/bind", true, r =>
            {
                string mail = (string)r.Json()["mail"];
                CloudAccount holder = findAccount(mail);
                if (string.IsNullOrEmpty(mail) || r.Session.Account == null)
                    return error(400, 400, "no e-mail or not a user");
                if (holder != null && holder != r.Session.Account)
                    return error(400, 600001, "e-mail in use");
                r.Session.Account.Email = mail;
                return ok();
            });
            route("GET", P + "account/info/validate", false, r => new CloudResponse
            {
                Body = Encoding.UTF8.GetBytes(findAccount(r.Q("validate")) == null ? "true" : "false")
            });
            route("POST", P + "profilePicture/{uid}", true, r =>
            {
                string name = "profilePicture/" + r.Session.UserId;
                State.Files[name] = r.Body;
                return json(new JObject { ["url"] = HttpAddress + "/stand-in/files/" + name });
            });

            // ---- time and version
            route("GET", "/api/rest/crtt2", false, r =>
                json(new JObject { ["time"] = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds }));
            route("GET", "/api/rest/version", false, r => string.IsNullOrEmpty(State.LatestVersion)
                ? new CloudResponse { Status = 204 }
                : json(new JObject
                {
                    ["platform"] = r.Q("platform"), ["type"] = r.Q("type"), ["version"] = State.LatestVersion,
                    ["url"] = HttpAddress + "/download/" + r.Q("platform") + "/" + State.LatestVersion
                }));

            // ---- AI, votes and sign-in (education answers come from PassThrough)
            route("POST", "/ai/face/user-info", false, r =>
            {
                CloudAccount account = State.Accounts.FirstOrDefault(a => a.Id == ((long?)r.Json()["id"] ?? 0));
                return account == null ? notFound("user") : json(userInfo(account));
            });
            route("GET", "/ai/face/v2/tourUserDetail", true, r =>
            {
                CloudAccount account = State.Accounts.FirstOrDefault(a => a.Id.ToString() == r.Q("userId"));
                return account == null ? notFound("user") : json(profile(account));
            });
            route("POST", "/api/rest/v1/en/vote/sign", false, r =>
            {
                record("sign", r);
                return json(new JObject { ["status"] = "success" });
            });
            route("PUT", "/api/rest/v1/en/vote/sign/faceScanEnd", false, r =>
            {
                record("signEnd", r);
                return ok();
            });
            route("POST", "/api/rest/v1/shorturl", false, r => json(new JObject { ["shortUrl"] = HttpAddress + "/s/" + (++mNextId) }));

            // ---- reports and logs (kept; read back through the members)
            route("POST", P + "eventReport", false, r =>
            {
                record("eventReport", r);
                return ok();
            });
            route("POST", "/api/rest/v3/device/states", true, r =>
            {
                record("deviceState", r);
                return ok();
            });
            route("POST", "/api/rest/v1/inspection/*", true, r =>
            {
                record("inspection", r);
                return ok();
            });
            route("PUT", P + "networktopology", true, r =>
            {
                record("networkTopology", r);
                return ok();
            });
            route("PUT", P + "user/{uid}/callhistory", true, r =>
            {
                record("callHistory", r);
                return ok();
            });
            route("POST", "/api/rest/v1/log/standardLog", true, r =>
            {
                mStandardLogs.Add(parseMultipart(r.Body, r.ContentType));
                return ok();
            });
            route("POST", P + "debugLogUpload", true, r =>
            {
                mDebugLogChunks.Add(new DebugLogChunk { Query = r.Query, Data = r.Body });
                return ok();
            });
        }

        // ---- helpers of the routes ----------------------------------------------------------------

        private static string normalizePhone(string phone)
        {
            return Regex.Replace(phone ?? "", @"^\+\d+-|\s", "");
        }

        // an account by its account name, cell phone or e-mail
        private CloudAccount findAccount(string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;
            string phone = normalizePhone(id);
            return State.Accounts.FirstOrDefault(a => string.Equals(a.Account, id, StringComparison.OrdinalIgnoreCase)
                || (!string.IsNullOrEmpty(a.CellPhone) && normalizePhone(a.CellPhone) == phone)
                || string.Equals(a.Email, id, StringComparison.OrdinalIgnoreCase));
        }

        private CloudAccount checkPassword(string id, string password)
        {
            CloudAccount account = findAccount(id);
            return account != null && account.Password != null && account.Password == password ? account : null;
        }

        private RoomDevice findDevice(string sn)
        {
            return string.IsNullOrEmpty(sn) ? null : State.Devices.FirstOrDefault(d => d.Sn == sn);
        }

        private CloudMeeting findMeeting(string number)
        {
            return State.Meetings.FirstOrDefault(m => m.Number == number);
        }

        private static string owner(Session session)
        {
            return session.Account != null ? session.Account.Account : session.Device.Sn;
        }

        private CloudResponse stateOr(CloudRequest request, JToken fallback)
        {
            JToken value;
            if (State.PassThrough.TryGetValue(request.Path, out value))
                return json(value);
            return fallback == null ? notFound("data " + request.Path) : json(fallback);
        }

        private static CloudResponse answer(JObject info, string what)
        {
            return info == null ? notFound(what) : json(info);
        }

        private CloudResponse passwordLogin(CloudRequest request)
        {
            JObject body = request.Json();
            CloudAccount account = checkPassword((string)body["account"], (string)body["password"]);
            return account == null ? error(403, 2001, "wrong account or password") : json(loginAnswer(account, (string)body["deviceDisplayName"]));
        }

        private CloudResponse phoneLogin(CloudRequest request)
        {
            JObject body = request.Json();
            string phone = (string)body["account"];
            CloudAccount account = findAccount(phone);
            if (account == null)
                return error(403, 2036, "not registered");
            if (!takeCode(phone, (string)body["verificationCode"]))
                return error(403, 2034, "wrong verification code");
            return json(loginAnswer(account, (string)body["deviceDisplayName"]));
        }

        private bool takeCode(string phone, string code)
        {
            string known;
            string key = normalizePhone(phone);
            if (string.IsNullOrEmpty(code) || !mCodes.TryGetValue(key, out known) || known != code)
                return false;
            mCodes.Remove(key);
            return true;
        }

        private CloudResponse logout(CloudRequest request)
        {
            mSessions.Remove(request.Session.Key);
            return ok();
        }

        private CloudResponse roomLogin(string sn)
        {
            RoomDevice device = findDevice(sn);
            if (device == null)
                return error(403, 2008, "unknown device sn");
            Session session = openSession(null, device);
            return json(new JObject
            {
                ["id"] = device.Id, ["securityKey"] = session.Key, ["number"] = device.Number,
                ["callUri"] = session.CallUri, ["name"] = device.Name, ["sn"] = device.Sn
            });
        }

        private CloudResponse assistantAnswer(CloudAccount account)
        {
            return json(new JObject { ["securityKey"] = openSession(account, null).Key, ["userId"] = account.Id });
        }

        // the SDK user of an app (extId) by its externalUserId, or by its display name when it has none
        private CloudAccount sdkAccount(string extId, string externalUserId, string displayName, bool create)
        {
            extId = extId ?? "";
            bool byId = !string.IsNullOrEmpty(externalUserId);
            CloudAccount account = State.Accounts.FirstOrDefault(a => a.ExtId == extId
                && (byId ? a.ExternalUserId == externalUserId : a.DisplayName == displayName));
            if (account == null && create)
            {
                account = new CloudAccount
                {
                    Account = "sdk-" + extId + "-" + (byId ? externalUserId : displayName),
                    ExtId = extId, ExternalUserId = externalUserId, DisplayName = displayName
                };
                State.Accounts.Add(account);
                giveIds();
            }
            else if (account != null && create && !string.IsNullOrEmpty(displayName))
            {
                account.DisplayName = displayName;
            }
            return account;
        }

        private bool scan(string token, CloudAccount account)
        {
            QrTicket ticket;
            if (account == null || !mQrTickets.TryGetValue(token, out ticket))
                return false;
            ticket.Account = account;
            return true;
        }

        private CloudAccount takeScanned(string token)
        {
            QrTicket ticket;
            if (token == null || !mQrTickets.TryGetValue(token, out ticket) || ticket.Account == null)
                return null;
            mQrTickets.Remove(token);
            return ticket.Account;
        }

        private string authorizeThird(string id, string password)
        {
            CloudAccount account = checkPassword(id, password);
            if (account == null)
                return null;
            string code = Guid.NewGuid().ToString("N");
            mThirdCodes[code] = account;
            return code;
        }

        private JObject loginAnswer(CloudAccount account, string deviceName)
        {
            Session session = openSession(account, null);
            return new JObject
            {
                ["id"] = account.Id,
                ["securityKey"] = session.Key,
                ["callUri"] = session.CallUri,
                ["nemoNumber"] = account.Number,
                ["admin"] = false,
                ["userInEnterprise"] = !string.IsNullOrEmpty(account.EnterpriseId),
                ["userProfile"] = profile(account),
                ["userDevice"] = new JObject
                {
                    ["id"] = account.DeviceId,
                    ["displayName"] = string.IsNullOrEmpty(deviceName) ? account.DisplayName : deviceName,
                    ["enterpriseId"] = account.EnterpriseId ?? ""
                }
            };
        }

        private static JObject profile(CloudAccount account)
        {
            return new JObject
            {
                ["id"] = account.Id, ["displayName"] = account.DisplayName, ["cellPhone"] = account.CellPhone,
                ["callNum"] = account.Number, ["email"] = account.Email
            };
        }

        /// <summary>The server config: every host is this server (accessServer: PushServerUrl).</summary>
        private JObject serverConfig()
        {
            string h = HttpAddress;
            JObject config = new JObject
            {
                ["accessServer"] = PushServerUrl, ["stunserver"] = "127.0.0.1:" + Port,
                ["shortConnectUrl"] = h + "/api/rest/v1/shorturl", ["connectionTest"] = new JArray(State.ConnectionTests)
            };
            foreach (string host in new[] { "logServer", "matrixApplicationServer", "vodUpload", "vodBrokerHost", "aiUpload",
                "albumServerClearPrefix", "semanticServer", "contentSourceServer", "webServerUrl" })
                config[host] = h;
            foreach (string page in new[] { "meetingControl", "meetingControlMemebersUrl", "shareCenterUrl", "pcContactUrl", "hardwareLiveUrl" })
                config[page] = h + "/page/" + page;
            foreach (string page in new[] { "pcScheduledMeetingUrl", "pcEditScheduledMeetingUrl", "pcJoinMeetingUrl", "pcInviteMeetingUrl",
                "pcHostMeetingUrl", "pcEditLiveUrl", "pcCalendarUrl", "pcMeetingDetailUrl" })
                config[page] = h + "/page/" + page + "?";
            foreach (string page in new[] { "pcclientLiveEntryUrl", "commandClientCurrentUrl", "deviceSettingsWebViewPrefix" })
                config[page] = h + "/page/" + page + "/";
            return config;
        }

        private JObject deviceConfig(long deviceId)
        {
            JObject config;
            if (!mDeviceConfigs.TryGetValue(deviceId, out config))
            {
                mDeviceConfigs[deviceId] = config = new JObject
                {
                    ["mediaConfig"] = "{}", ["audioConfig"] = "{}", ["RemoteSDKConfig"] = "", ["enableIce"] = false
                };
            }
            return config;
        }

        private static JObject meetingRoom(CloudMeeting meeting)
        {
            return new JObject
            {
                ["id"] = meeting.Id, ["meetingNumber"] = meeting.Number, ["displayName"] = meeting.DisplayName,
                ["password"] = meeting.Password ?? "", ["shareCode"] = meeting.ShareCode ?? meeting.Number,
                ["onlyAllowScheduledCall"] = meeting.OnlyAllowScheduledCall
            };
        }

        private static JObject meetingInfo(CloudMeeting meeting)
        {
            return new JObject
            {
                ["callUrl"] = meeting.Number + "@CONFNO", ["number"] = meeting.Number, ["displayName"] = meeting.DisplayName,
                ["type"] = "CONFERENCE", ["needPassword"] = !string.IsNullOrEmpty(meeting.Password)
            };
        }

        private static JObject userInfo(CloudAccount account)
        {
            return new JObject
            {
                ["callUrl"] = account.Id + "@DESK", ["number"] = account.Number, ["displayName"] = account.DisplayName,
                ["type"] = "USER", ["userId"] = account.Id
            };
        }

        private static JObject deviceInfo(RoomDevice device)
        {
            return new JObject
            {
                ["callUrl"] = device.Number + "@BRUCE", ["number"] = device.Number, ["displayName"] = device.Name,
                ["type"] = "NEMO", ["deviceId"] = device.Id
            };
        }

        // a meeting number, a user's number or a device's number
        private JObject callInfoByNumber(string number)
        {
            CloudMeeting meeting = findMeeting(number);
            if (meeting != null)
                return meetingInfo(meeting);
            CloudAccount account = State.Accounts.FirstOrDefault(a => a.Number == number);
            if (account != null)
                return userInfo(account);
            RoomDevice device = State.Devices.FirstOrDefault(d => d.Number == number);
            return device == null ? null : deviceInfo(device);
        }

        // "n@CONFNO" (meeting), "id@DESK" (user), "n@BRUCE" (room); without a type as a number
        private JObject callInfoByUrl(string callUrl)
        {
            int at = callUrl.IndexOf('@');
            string id = at < 0 ? callUrl : callUrl.Substring(0, at);
            switch (at < 0 ? "" : callUrl.Substring(at + 1).ToUpperInvariant())
            {
                case "CONFNO":
                    CloudMeeting meeting = findMeeting(id);
                    return meeting == null ? null : meetingInfo(meeting);
                case "DESK":
                    CloudAccount account = State.Accounts.FirstOrDefault(a => a.Id.ToString() == id);
                    return account == null ? null : userInfo(account);
                case "BRUCE":
                    RoomDevice device = State.Devices.FirstOrDefault(d => d.Number == id);
                    return device == null ? null : deviceInfo(device);
                default:
                    return callInfoByNumber(id);
            }
        }

        private CloudResponse hand(CloudRequest request, bool up)
        {
            string meetingId = request.Q("meetingId") ?? "";
            string who = request.Q("di") ?? request.Session.CallUri;
            HashSet<string> hands;
            if (!mHands.TryGetValue(meetingId, out hands))
                mHands[meetingId] = hands = new HashSet<string>();
            if (up) hands.Add(who);
            else hands.Remove(who);
            return ok();
        }

        // online: a live session's call uri, user id, number or device number
        private bool online(string uri)
        {
            string id = uri.Split('@')[0];
            return mSessions.Values.Any(s => s.CallUri == uri
                || (s.Account != null ? s.Account.Id.ToString() == id || s.Account.Number == id : s.Device.Number == id));
        }

        private static JObject member(CloudContact contact, int order)
        {
            return new JObject
            {
                ["id"] = contact.Id, ["name"] = contact.Name, ["namePinyin"] = "", ["phone"] = contact.Phone ?? "",
                ["email"] = contact.Email ?? "", ["departmentId"] = contact.DepartmentId ?? "", ["callUri"] = contact.CallUri ?? "",
                ["type"] = contact.Type ?? "0", ["clientType"] = contact.ClientType ?? "", ["avatar"] = "", ["cCode"] = "",
                ["order"] = order.ToString()
            };
        }

        // the contacts file: department.json (departments, groups, meeting rooms) and member.json (members)
        private byte[] contactsZip()
        {
            JObject departments = new JObject
            {
                ["departments"] = new JArray(State.Departments.Select((d, i) => new JObject
                {
                    ["id"] = d.Id, ["name"] = d.Name, ["pid"] = d.Pid ?? "", ["order"] = i.ToString(), ["level"] = ""
                })),
                ["groups"] = new JArray(),
                ["meetingRooms"] = new JArray(State.Meetings.Select(m => new JObject
                {
                    ["id"] = m.Id, ["meetingNumber"] = m.Number, ["displayName"] = m.DisplayName
                })),
                ["version"] = State.ContactsVersion
            };
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    foreach (var entry in new[]
                    {
                        Tuple.Create("department.json", (JToken)departments),
                        Tuple.Create("member.json", (JToken)new JArray(State.Contacts.Select(member)))
                    })
                    {
                        using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry.Item1).Open(), new UTF8Encoding(false)))
                        {
                            writer.Write(entry.Item2.ToString());
                        }
                    }
                }
                return stream.ToArray();
            }
        }
    }
}
