/*
 * Runs a TCP server on Port that accepts clients one accept at a time, through the static allDone
 * event and IsBeginListen flag. Each connection reads into its StateObject buffer and passes every
 * 20-byte frame that starts with 0xFE 0xFD to maker_canobj. Status and errors go out as the
 * AddDataJieshou event, raised on whichever thread reports them, often a socket callback thread.
 * Helpers turn bytes into binary or hex text. Hex text framed by 7E is split into packets, and the
 * 7D 01 / 7D 02 escapes are reversed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace CAN_Center.Class
{
    public partial class SocketListener
    {

        public delegate void AddListViewItem_Jieshou(string IP, string port, string time, string fasongzhe, string neirong, string msgdata);
        /// <summary>
        /// 定义客户端连上服务器时，向窗口输出信息。
        /// 此处用到了事件，用于主线程和子线程之间的联系。
        /// </summary>
        public event AddListViewItem_Jieshou AddDataJieshou;

        /// <summary>
        /// Must be set before StartListening2 runs, because it is read when the endpoint is bound.
        /// </summary>
        public int Port;
        /// <summary>
        /// Static, so it holds the socket of the last listener started by any instance.
        /// </summary>
        public static System.Net.Sockets.Socket listener;
        public static System.Net.Sockets.Socket AddressSockt;
        public static System.Net.Sockets.Socket SongCheSockt;

        /// <summary>
        /// 数组复制
        /// </summary>
        /// <param name="SourcArray">原数组</param>
        /// <param name="TagerArray">目标数组</param>
        /// <param name="SourceStartIndex">原数组开始复制起始下标</param>
        /// <param name="TagerStartIndex">目标数组开始存储的起始下标</param>
        public byte[] CopyArray(byte[] SourcArray, byte[] TagerArray, uint SourceStartIndex, uint TagerStartIndex)
        {
            // Copies from SourceStartIndex until the source ends or the target is full, and
            // returns the same target array. For a 45-byte source, start 20 and a 20-byte target,
            // bytes 20 to 39 are copied.
            int m = 0;
            for (int i = (int)SourceStartIndex; i < SourcArray.Length; i++)
            {
                if ((TagerStartIndex + m) < TagerArray.Length)
                {
                    TagerArray[TagerStartIndex + m] = SourcArray[i];
                    m++;
                }
                else
                {
                    break;
                }
            }
            return TagerArray;
        }
        //通知主线程，新的数据包到了。
        private void SendMessageToMainThread(string IP, string port, string time, string fasongzhe, string neirong, string msgdata)
        {
            // Runs the handlers on the caller's thread, which for socket callbacks is not the UI
            // thread. Exceptions thrown by a handler are dropped.
            try
            {
                //只有当有对象注册此事件的时候才可以唤醒。
                if (AddDataJieshou != null) //如果有对象注册
                {
                    this.AddDataJieshou(IP, port, time, fasongzhe, neirong, msgdata);  //调用回调函数，通知另一个线程，数据到了。
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Lets the accept loop wait until AcceptCallback has taken the pending connection, so only
        /// one BeginAccept is outstanding at a time.
        /// </summary>
        public static ManualResetEvent allDone = new ManualResetEvent(false);
        public static int MsgCount = 0;
        public static bool IsLive = true;
        /// <summary>
        /// The accept loop tests this only after its wait returns. Clearing it therefore ends
        /// listening once the next accept completes.
        /// </summary>
        public static bool IsBeginListen = true;

        Hashtable YUNTongDao = new Hashtable();

        /// <summary>
        /// 缓存锁
        /// </summary>
        ReaderWriterLock _rwlock = new ReaderWriterLock();
        public SocketListener()
        {

        }

        public void StartListening2()
        {
            try
            {
                // IPAddress.Any listens on every IPv4 interface. The call blocks its thread in the
                // loop below, so it needs a thread of its own.
                IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, Port);
                //<1> 创建 Socket 
                listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                //<2> 绑定端口
                listener.Bind(localEndPoint);
                //<3> 设置监听队列
                listener.Listen(30);

                // The success message carries an empty IP argument, while the failure and close
                // messages pass "ERR" there, which lets a handler tell them apart.
                SendMessageToMainThread("", "", DateTime.Now.ToString(), "", "监听成功" + Port.ToString(), "Port：" + Port.ToString());
                //<4> 开始监听
                while (IsBeginListen)
                {
                    //重置一个手势，表示我们开始异步监听。
                    allDone.Reset();
                    listener.BeginAccept(new AsyncCallback(AcceptCallback), listener);
                    //这时候，暂停线程，等基继续。
                    allDone.WaitOne();
                }
                listener.Close();
                SendMessageToMainThread("ERR", "", DateTime.Now.ToString(), "", "监听端口关闭", "Port：" + Port.ToString());
            }
            catch (Exception ex)
            {
                // Any failure, such as the port already being bound, ends listening and is
                // reported once through the event.
                SendMessageToMainThread("ERR", "", DateTime.Now.ToString(), "", "SocketListener监听失败" + Port.ToString() + ex.Message, "Port：" + Port.ToString());
            }
        }

        private void AcceptCallback(IAsyncResult ar)
        {
            // allDone is set before EndAccept, so the loop posts the next accept even when this
            // one fails.
            try
            {
                // signal the main thread to continue
                allDone.Set();

                // Get the socket that handles the client request.
                Socket listener = (Socket)ar.AsyncState;
                // End the async
                Socket handler = listener.EndAccept(ar);

                // connection. Create the state object.
                StateObject state = new StateObject();
                state.workSocket = handler;
                // Reads up to 1500 bytes into state.buffer, which must hold at least that many.
                // Errors here are dropped and no receive chain starts.
                handler.BeginReceive(state.buffer, 0, 1500, SocketFlags.None, new AsyncCallback(ReadCallback), state);
            }
            catch
            {

            }
        }

        /// <summary>
        /// 16进制字串转换为16进制字节数组
        /// </summary>
        /// <param name="a">16进制格式的字符串</param>
        /// <returns>返回字节数组</returns>
        public byte[] ZALDETEC_Getbyte_ForStr(string a)
        {
            // "0AFF" gives {0x0A, 0xFF}. A string of odd length leaves bs null, and a non-hex pair
            // makes the catch return null.
            byte[] bs = null;
            try
            {
                if (a.Length % 2 == 0)
                {
                    bs = new byte[a.Length / 2];
                    for (int i = 0; i < a.Length / 2; i++)
                    {
                        bs[i] = System.Convert.ToByte(a.Substring(i * 2, 2), 16);
                    }
                }
            }
            catch
            {
                return null;
            }
            return bs;
        }


        /// <summary>
        /// A frame is 20 bytes, starts with 0xFE 0xFD, and is looked for only at offsets 0, 20,
        /// 40, ... of the bytes in hand. Example: a 45-byte read checks offsets 0 and 20; the 5
        /// bytes at 40 are kept in front of the buffer and the next read goes on after them.
        /// </summary>
        private void ReadCallback(IAsyncResult ar)
        {

            int bytesRead = 0;

            StateObject state = (StateObject)ar.AsyncState;
            Socket handler = state.workSocket;

            // Read data from the client socket. 
            try
            {
                bytesRead = handler.EndReceive(ar);

                // Zero bytes means the peer closed the connection. No receive is posted again, so
                // this connection's chain ends and its socket is closed. An exception ends it the
                // same way.
                if (bytesRead > 0)
                {
                    // Bytes kept from the last read already sit at the front, and the new bytes
                    // were received after them. With 5 kept and 35 read, 40 bytes are scanned.
                    bytesRead += state.kept;
                    state.kept = 0;
                    for (uint offset = 0; offset < bytesRead; offset += 20)
                    {
                        // A lone last byte cannot be checked for 0xFD yet.
                        if (state.buffer[offset] == 0xfe && (offset + 1 == bytesRead || state.buffer[offset + 1] == 0xfd))
                        {
                            // Only the last offset can fail this test. The partial frame is moved
                            // to the front, and the loop ends because the next offset passes
                            // bytesRead.
                            if ((offset + 20) > bytesRead)
                            {
                                state.kept = bytesRead - (int)offset;
                                Buffer.BlockCopy(state.buffer, (int)offset, state.buffer, 0, state.kept);
                            }
                            else
                            {
                                // maker_canobj runs on this callback thread, so the next receive
                                // is posted only after every frame of this read has been handled.
                                byte[] frame = new byte[20];
                                CopyArray(state.buffer, frame, offset, 0);
                                maker_canobj(frame);

                            }
                        }
                    }

                    // The next read starts after the kept bytes and is limited to the space left
                    // in the 1500 bytes.
                    handler.BeginReceive(state.buffer, state.kept, 1500 - state.kept, SocketFlags.None, new AsyncCallback(ReadCallback), state);
                }
                else
                    handler.Close();
            }
            catch (Exception)
            {
                handler.Close();
            }
        }



        public static String GetBit(byte bt)
        {
            // 5 gives "00000101".
            return System.Convert.ToString(bt, 2).PadLeft(8, '0');
        }

        public static String GetBits(byte[] bt)
        {
            string ss = "";
            // Bytes are written last first, so {0x01, 0x80} gives "1000000000000001".
            for (int ii = bt.Length - 1; ii >= 0; ii--)
            {
                ss = ss + System.Convert.ToString(bt[ii], 2).PadLeft(8, '0');
            }
            return ss;
        }

        private String[] GetHexCode(byte[] dtc)
        {
            String[] i = new String[2];
            // dtc needs at least 3 bytes. i[0] is the top 3 bits of dtc[2] followed by dtc[1] and
            // dtc[0], 19 bits in all, and i[1] is the low 5 bits of dtc[2]. Both come back as
            // decimal text, so {0x01, 0x00, 0x25} gives "65537" and "5".
            i[0] = GetBit(dtc[2]).Substring(0, 3) + GetBit(dtc[1]) + GetBit(dtc[0]);
            i[1] = GetBit(dtc[2]).Substring(3);

            i[0] = Convert.ToInt32(i[0], 2).ToString();
            i[1] = Convert.ToInt32(i[1], 2).ToString();
            return i;
        }

        public byte[] GetByteArray(string s)
        {
            // "0A1B" gives {0x0A, 0x1B}. Input shorter than 2 characters gives one zero byte. An
            // odd length of 3 or more throws at the last single digit, and nothing here catches
            // it.
            if (s.Length >= 2)
            {
                byte[] bt = new byte[s.Length / 2];
                int j = 0;
                for (int iii = 0; iii < s.Length; iii = iii + 2)
                {
                    bt[j++] = Convert.ToByte(s.Substring(iii, 2), 16);
                }
                return bt;
            }
            else
                return new byte[1];
        }

        public string getzhuanyi(string b)
        {
            try
            {
                // Works on hex text without spaces, two characters per byte, turning 7D 01 into 7D
                // and 7D 02 into 7E. "7E7D027D01" becomes "7E7E7D". i moves past each result, so a
                // 7D produced by a replacement is not read as a new escape. j shrinks by 2 per
                // replacement to follow the shorter string.
                int j = b.Length;
                for (int i = 0; i < j; i += 2)
                {
                    if (b.Substring(i, 2) == "7D")
                    {
                        if (b.Substring(i + 2, 2) == "01")
                        {
                            b = b.Substring(0, i) + "7D" + b.Substring(i + 4);
                            j -= 2;
                        }
                        else if (b.Substring(i + 2, 2) == "02")
                        {
                            b = b.Substring(0, i) + "7E" + b.Substring(i + 4);
                            j -= 2;
                        }
                    }
                }
            }
            catch (Exception EX)
            {
                // A 7D in the last position makes the lookahead throw. The text converted so far
                // is still returned.
                SendMessageToMainThread("ERR", "", "", "", "转义错误!", EX.Message);
            }

            return b;
        }

        private string[] ii北斗拆包处理(string msgdata)
        {
            try
            {
                List<string> liststring = new List<string>();
                msgdata = msgdata.Trim();
                // Text not starting with 7E gives an empty array, text of 34 characters (17 bytes)
                // or fewer is returned whole, and longer text is split. Input shorter than 2
                // characters throws, and the catch returns a one-element array holding null.
                if (msgdata.Substring(0, 2) == "7E")
                {
                    if (msgdata.Length > 34)
                    {

                        北斗拆包分处理递归函数(msgdata, ref liststring);
                    }
                    else
                    {
                        liststring.Add(msgdata);
                    }
                }
                return liststring.ToArray();
            }
            catch (Exception EX)
            {
                SendMessageToMainThread("ERR", "", "", "", "错误!", EX.Message);
                return new string[1];
            }

        }

        private void 北斗拆包分处理递归函数(string data, ref List<string> ii包组)
        {
            try
            {
                string maxstr = "";
                string msgstr = "";
                string newstr = "";
                int iisi = 0;
                int jj = 0;
                // Scans two characters at a time for 7E. A 7E directly followed by another 7E
                // closes one packet and starts the next, and the 7E at the very end closes the
                // last one. Each packet keeps its opening 7E, loses its closing one, and is
                // unescaped. "7E0102030405060708" + "7E7E" + "0A0B0C0D0E0F7E" gives
                // "7E0102030405060708" and "7E0A0B0C0D0E0F". If the text does not end in 7E, its
                // last packet is not added.
                if (data.Length > 34)
                {
                    if (data.Substring(0, 2) == "7E")
                    {
                        for (int ii = 0; ii < data.Length; ii += 2)
                        {
                            maxstr = data.Substring(ii, 2);
                            if (maxstr == "7E")
                            {
                                if (ii + 2 < data.Length)
                                {
                                    msgstr = data.Substring(ii + 2, 2);
                                    if (msgstr == "7E")
                                    {
                                        jj = ii;
                                        newstr = data.Substring(iisi, jj - iisi);
                                        newstr = getzhuanyi(newstr);
                                        iisi = jj;
                                        ii包组.Add(newstr);
                                    }
                                    else
                                    {
                                        iisi = ii;
                                    }
                                }
                                else
                                {
                                    newstr = data.Substring(iisi, ii - iisi);
                                    newstr = getzhuanyi(newstr);
                                    iisi = jj;
                                    ii包组.Add(newstr);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception EX)
            {
                // Packets added before the error stay in the list that the caller receives.
                SendMessageToMainThread("ERR", "", "", "", "错误!", EX.Message);
            }
        }
    }

}
