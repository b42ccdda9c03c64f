/*
 * Relays status and error messages from managed code to a native host object, reached through a
 * pointer handed in by SetIATSClientAccess. SendExceptionMessage reads a numeric error ID out of
 * an exception's message and records it as the last error code. It then maps the ID to a string
 * resource ID through GetErrorMessageResID and passes both to SendStatusMessage. SendStatusMessage
 * copies the two texts into unmanaged ANSI buffers, calls the host's first function slot with them
 * and frees the buffers. Until a pointer is set, messages are dropped, but the last error code is
 * still updated.
 */
namespace WelnoVik
{
	using System.Runtime.InteropServices;

	unsafe public class VaultStatus
	{
		// constants
		private const int mMaxBufferSize = 2048;

		// data members

		private IATSClientAccess* mpIATSClientAccess;
		/// <summary>
		/// Holds -1 until the first SendExceptionMessage; a message that does not parse also stores
		/// -1, so the two cases read the same.
		/// </summary>
		private long mLastErrorCode;

		public VaultStatus()
		{
			// A null pointer here is what SendStatusMessage tests to drop messages until
			// SetIATSClientAccess is called.
			this.mpIATSClientAccess = (IATSClientAccess*)0;

			this.mLastErrorCode = -1;
		}

		public void SetIATSClientAccess(IATSClientAccess* pCallback)
		{
			// Stored without checks: passing null turns messaging off again, and a non-null
			// pointer is dereferenced on every message, so its object must stay valid meanwhile.
			this.mpIATSClientAccess = pCallback;
		}

		public long GetLastExceptionErrorCode()
		{
			return this.mLastErrorCode;
		}

		/// <summary>
		/// Passes a status message to the host, or drops it when no client access was handed in.
		/// </summary>
		public void SendStatusMessage(int iMsgID, string str1, string str2, bool bFlag)
		{
			if (this.mpIATSClientAccess == null)
			{
				return;
			}

			// The host takes sbyte pointers, so the strings are copied to unmanaged ANSI buffers;
			// they are freed right after the call returns, so the host must copy any text it
			// keeps.
			System.IntPtr szText1 = Marshal.StringToHGlobalAnsi(str1);
			System.IntPtr szText2 = Marshal.StringToHGlobalAnsi(str2);
			// Reads the object's first pointer as a table of function pointers and takes entry 0,
			// as in a C++ virtual table; the call below passes the object itself first, as such a
			// method expects.
			void* pStatusMessage = (*(void***)this.mpIATSClientAccess)[0];

			((delegate*<IATSClientAccess*, int, sbyte*, sbyte*, bool, void>)pStatusMessage)(
				this.mpIATSClientAccess, iMsgID, (sbyte*)szText1, (sbyte*)szText2, bFlag);

			Marshal.FreeHGlobal(szText1);
			Marshal.FreeHGlobal(szText2);
		}

		/// <summary>
		/// The server gives its error ID as the exception's message; any other exception counts as
		/// -1. The ID is kept as the last error code and its message resource ID is sent.
		/// </summary>
		public void SendExceptionMessage(System.Exception exception, string strText)
		{
			long iErrorID;

			// With the default style, long.TryParse accepts surrounding spaces and a leading sign,
			// so ' 1003' gives 1003, while text such as 'Timeout' fails and gives -1.
			if (!long.TryParse(exception.Message, out iErrorID))
			{
				iErrorID = -1;
			}

			// Stored before sending, so it is kept even when no host pointer is set. Example:
			// message 1003 is kept as 1003, maps to resource 211, and the message text goes out as
			// the second string.
			this.mLastErrorCode = iErrorID;
			SendStatusMessage(GetErrorMessageResID(iErrorID), strText, exception.Message, false);
		}

		/// <summary>
		/// Translates a server error ID into a string resource ID. Any unlisted ID, including gaps
		/// such as 154, 176 to 178, 1010 and 1201 to 1399, gives -1, and callers must treat -1 as
		/// "no message".
		/// </summary>
		private int GetErrorMessageResID(long iErrorID)
		{
			int iResID;

			// Runs of consecutive error IDs map to consecutive resource IDs, but the offset
			// changes from run to run, so each new error ID needs its own case.
			switch(iErrorID)
			{
				// 100 to 151 give 139 to 190, an offset of 39: 107 gives 146.
				case 100:
					iResID = 139;
					break;
				case 101:
					iResID = 140;
					break;
				case 102:
					iResID = 141;
					break;
				case 103:
					iResID = 142;
					break;
				case 104:
					iResID = 143;
					break;
				case 105:
					iResID = 144;
					break;
				case 106:
					iResID = 145;
					break;
				case 107:
					iResID = 146;
					break;
				case 108:
					iResID = 147;
					break;
				case 109:
					iResID = 148;
					break;
				case 110:
					iResID = 149;
					break;
				case 111:
					iResID = 150;
					break;
				case 112:
					iResID = 151;
					break;
				case 113:
					iResID = 152;
					break;
				case 114:
					iResID = 153;
					break;
				case 115:
					iResID = 154;
					break;
				case 116:
					iResID = 155;
					break;
				case 117:
					iResID = 156;
					break;
				case 118:
					iResID = 157;
					break;
				case 119:
					iResID = 158;
					break;
				case 120:
					iResID = 159;
					break;
				case 121:
					iResID = 160;
					break;
				case 122:
					iResID = 161;
					break;
				case 123:
					iResID = 162;
					break;
				case 124:
					iResID = 163;
					break;
				case 125:
					iResID = 164;
					break;
				case 126:
					iResID = 165;
					break;
				case 127:
					iResID = 166;
					break;
				case 128:
					iResID = 167;
					break;
				case 129:
					iResID = 168;
					break;
				case 130:
					iResID = 169;
					break;
				case 131:
					iResID = 170;
					break;
				case 132:
					iResID = 171;
					break;
				case 133:
					iResID = 172;
					break;
				case 134:
					iResID = 173;
					break;
				case 135:
					iResID = 174;
					break;
				case 136:
					iResID = 175;
					break;
				case 137:
					iResID = 176;
					break;
				case 138:
					iResID = 177;
					break;
				case 139:
					iResID = 178;
					break;
				case 140:
					iResID = 179;
					break;
				case 141:
					iResID = 180;
					break;
				case 142:
					iResID = 181;
					break;
				case 143:
					iResID = 182;
					break;
				case 144:
					iResID = 183;
					break;
				case 145:
					iResID = 184;
					break;
				case 146:
					iResID = 185;
					break;
				case 147:
					iResID = 186;
					break;
				case 148:
					iResID = 187;
					break;
				case 149:
					iResID = 188;
					break;
				case 150:
					iResID = 189;
					break;
				case 151:
					iResID = 190;
					break;
				// 152 and 153 leave that run and give 200 and 201.
				case 152:
					iResID = 200;
					break;
				case 153:
					iResID = 201;
					break;
				// 155 to 175 give 293 to 313, an offset of 138: 160 gives 298.
				case 155:
					iResID = 293;
					break;
				case 156:
					iResID = 294;
					break;
				case 157:
					iResID = 295;
					break;
				case 158:
					iResID = 296;
					break;
				case 159:
					iResID = 297;
					break;
				case 160:
					iResID = 298;
					break;
				case 161:
					iResID = 299;
					break;
				case 162:
					iResID = 300;
					break;
				case 163:
					iResID = 301;
					break;
				case 164:
					iResID = 302;
					break;
				case 165:
					iResID = 303;
					break;
				case 166:
					iResID = 304;
					break;
				case 167:
					iResID = 305;
					break;
				case 168:
					iResID = 306;
					break;
				case 169:
					iResID = 307;
					break;
				case 170:
					iResID = 308;
					break;
				case 171:
					iResID = 309;
					break;
				case 172:
					iResID = 310;
					break;
				case 173:
					iResID = 311;
					break;
				case 174:
					iResID = 312;
					break;
				case 175:
					iResID = 313;
					break;
				// 179 stands alone and gives 317; 180 to 299 fall to the default.
				case 179:
					iResID = 317;
					break;
				// 300 to 305 give 202 to 207, 306 and 307 give 318 and 319, and 308 and 309 give
				// 348 and 349.
				case 300:
					iResID = 202;
					break;
				case 301:
					iResID = 203;
					break;
				case 302:
					iResID = 204;
					break;
				case 303:
					iResID = 205;
					break;
				case 304:
					iResID = 206;
					break;
				case 305:
					iResID = 207;
					break;
				case 306:
					iResID = 318;
					break;
				case 307:
					iResID = 319;
					break;
				case 308:
					iResID = 348;
					break;
				case 309:
					iResID = 349;
					break;
				// 1000 to 1009 give 208 to 217.
				case 1000:
					iResID = 208;
					break;
				case 1001:
					iResID = 209;
					break;
				case 1002:
					iResID = 210;
					break;
				case 1003:
					iResID = 211;
					break;
				case 1004:
					iResID = 212;
					break;
				case 1005:
					iResID = 213;
					break;
				case 1006:
					iResID = 214;
					break;
				case 1007:
					iResID = 215;
					break;
				case 1008:
					iResID = 216;
					break;
				case 1009:
					iResID = 217;
					break;
				// 1011 to 1030 give 218 to 237, so no resource ID is skipped after 1009.
				case 1011:
					iResID = 218;
					break;
				case 1012:
					iResID = 219;
					break;
				case 1013:
					iResID = 220;
					break;
				case 1014:
					iResID = 221;
					break;
				case 1015:
					iResID = 222;
					break;
				case 1016:
					iResID = 223;
					break;
				case 1017:
					iResID = 224;
					break;
				case 1018:
					iResID = 225;
					break;
				case 1019:
					iResID = 226;
					break;
				case 1020:
					iResID = 227;
					break;
				case 1021:
					iResID = 228;
					break;
				case 1022:
					iResID = 229;
					break;
				case 1023:
					iResID = 230;
					break;
				case 1024:
					iResID = 231;
					break;
				case 1025:
					iResID = 232;
					break;
				case 1026:
					iResID = 233;
					break;
				case 1027:
					iResID = 234;
					break;
				case 1028:
					iResID = 235;
					break;
				case 1029:
					iResID = 236;
					break;
				case 1030:
					iResID = 237;
					break;
				// 1031 to 1033 and 1038 have no case; 1034 to 1037 give 238 to 241, and 1039 to
				// 1046 give 242 to 249.
				case 1034:
					iResID = 238;
					break;
				case 1035:
					iResID = 239;
					break;
				case 1036:
					iResID = 240;
					break;
				case 1037:
					iResID = 241;
					break;
				case 1039:
					iResID = 242;
					break;
				case 1040:
					iResID = 243;
					break;
				case 1041:
					iResID = 244;
					break;
				case 1042:
					iResID = 245;
					break;
				case 1043:
					iResID = 246;
					break;
				case 1044:
					iResID = 247;
					break;
				case 1045:
					iResID = 248;
					break;
				case 1046:
					iResID = 249;
					break;
				// 1050 to 1081 give 250 to 281, the last three digits: 1064 gives 264.
				case 1050:
					iResID = 250;
					break;
				case 1051:
					iResID = 251;
					break;
				case 1052:
					iResID = 252;
					break;
				case 1053:
					iResID = 253;
					break;
				case 1054:
					iResID = 254;
					break;
				case 1055:
					iResID = 255;
					break;
				case 1056:
					iResID = 256;
					break;
				case 1057:
					iResID = 257;
					break;
				case 1058:
					iResID = 258;
					break;
				case 1059:
					iResID = 259;
					break;
				case 1060:
					iResID = 260;
					break;
				case 1061:
					iResID = 261;
					break;
				case 1062:
					iResID = 262;
					break;
				case 1063:
					iResID = 263;
					break;
				case 1064:
					iResID = 264;
					break;
				case 1065:
					iResID = 265;
					break;
				case 1066:
					iResID = 266;
					break;
				case 1067:
					iResID = 267;
					break;
				case 1068:
					iResID = 268;
					break;
				case 1069:
					iResID = 269;
					break;
				case 1070:
					iResID = 270;
					break;
				case 1071:
					iResID = 271;
					break;
				case 1072:
					iResID = 272;
					break;
				case 1073:
					iResID = 273;
					break;
				case 1074:
					iResID = 274;
					break;
				case 1075:
					iResID = 275;
					break;
				case 1076:
					iResID = 276;
					break;
				case 1077:
					iResID = 277;
					break;
				case 1078:
					iResID = 278;
					break;
				case 1079:
					iResID = 279;
					break;
				case 1080:
					iResID = 280;
					break;
				case 1081:
					iResID = 281;
					break;
				// 1082 to 1098 give 320 to 336, an offset of 762.
				case 1082:
					iResID = 320;
					break;
				case 1083:
					iResID = 321;
					break;
				case 1084:
					iResID = 322;
					break;
				case 1085:
					iResID = 323;
					break;
				case 1086:
					iResID = 324;
					break;
				case 1087:
					iResID = 325;
					break;
				case 1088:
					iResID = 326;
					break;
				case 1089:
					iResID = 327;
					break;
				case 1090:
					iResID = 328;
					break;
				case 1091:
					iResID = 329;
					break;
				case 1092:
					iResID = 330;
					break;
				case 1093:
					iResID = 331;
					break;
				case 1094:
					iResID = 332;
					break;
				case 1095:
					iResID = 333;
					break;
				case 1096:
					iResID = 334;
					break;
				case 1097:
					iResID = 335;
					break;
				case 1098:
					iResID = 336;
					break;
				// 1099 to 1108 give 350 to 359; 1109 to 1199 have no case.
				case 1099:
					iResID = 350;
					break;
				case 1100:
					iResID = 351;
					break;
				case 1101:
					iResID = 352;
					break;
				case 1102:
					iResID = 353;
					break;
				case 1103:
					iResID = 354;
					break;
				case 1104:
					iResID = 355;
					break;
				case 1105:
					iResID = 356;
					break;
				case 1106:
					iResID = 357;
					break;
				case 1107:
					iResID = 358;
					break;
				case 1108:
					iResID = 359;
					break;
				case 1200:
					iResID = 282;
					break;
				// Only 1400, 1401, 1403 and 1407 are listed here, giving 337 to 340 in that order.
				case 1400:
					iResID = 337;
					break;
				case 1401:
					iResID = 338;
					break;
				case 1403:
					iResID = 339;
					break;
				case 1407:
					iResID = 340;
					break;

				// This also catches the -1 that SendExceptionMessage sets for unparsable messages,
				// so those send resource ID -1.
				default:
					iResID = -1;
					break;
			}

			return iResID;
		}
	}
}
