/*
 * Builds a batch of load contexts from an XML description. Parse reads each preload/loader element
 * and turns every child of its args element into a typed value. CreateLoader then finds the type
 * named by the loader's name attribute and calls the constructor whose parameter types exactly
 * match those values. Each context created is passed to Add, which hooks its progress, completion
 * and failure events so they are raised again through the OnSub events, before the base batch
 * takes it.
 */
namespace U2D.LoadRes.Context
{
    using System;
    using System.Xml;
    using U2D.DesignPattern;
    using U2D.LoadRes;
    using U2D.LoadRes.Context;
    using U2D.Mgrs;
    using U2D.Mgrs.Log;
    using U2D.Util;
    
    /// <summary>
    /// 解析Xml文件，生成实际的LoadContext，然后加入到队列中
    /// 配置文件是一个url，使用WWW的方式读出的xml
    /// </summary>
    public class XmlBatchLoadContext : BatchLoadContext
    {
        protected string basePath;
        protected int version;

        public XmlBatchLoadContext(string basePath, int version)
        {
            this.basePath = basePath;
            this.version = version;
        }

        public event LoadContextDelegate.onCommitProgress OnSubCommitProgress;
        public event LoadContextDelegate.onLoadComplete OnSubLoadComplte;
        public event LoadContextDelegate.onLoadFailed OnSubLoadFailed;

        public object data
        {
            get;
            set;
        }

        /// <summary>
        /// 解析Xml成LoadContext
        /// </summary>
        /// <param name="xml"></param>
        public void Parse(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the XML are not fetched
            // while it loads.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            XmlNodeList nodeList = doc.SelectNodes("//preload/loader");
            if (null == nodeList)
            {
                return;
            }

            foreach (XmlElement loader in nodeList)
            {

                //解析参数
                XmlNode argsNode = loader.SelectSingleNode("args");
                // Each args child's element name is the type tag and its text is the value; e.g.
                // <string>bgm</string><url>a.ogg</url><audio_type>N</audio_type> yields "bgm",
                // basePath+"a.ogg" and an AudioType, which fits AudioClipLoadContext(string,
                // string, AudioType) if TypeUtil resolves the name to that class.
                object[] args = new object[argsNode.ChildNodes.Count];
                for (int i = 0; i < argsNode.ChildNodes.Count; i++)
                {
                    args[i] = StringToObject(argsNode.ChildNodes[i].Name, argsNode.ChildNodes[i].InnerText);
                }
                // The order of arguments in the XML must match the constructor's parameter order.
                CreateLoader(loader.Attributes["name"].Value, args);
            }
        }

        public override void Add(ILoadContext ctx)
        {
            // Every context added, whether from XML or directly, has its events forwarded through
            // OnSubCommitProgress, OnSubLoadComplte and OnSubLoadFailed.
            ctx.OnCommitProgress += DoSubCommitProgress;
            ctx.OnLoadComplete += DoSubLoadComplete;
            ctx.OnLoadFailed += DoSubLoadFailed;
            base.Add(ctx);
        }

        protected void CreateLoader(string context, object[] args)
        {
            Type type = TypeUtil.GetType(context);
            if (null == type)
            {
                Singleton<LogManager>.Instance.LogError("无法找到指定的类型：" + context);
                return;
            }

            // Constructor lookup uses the runtime types of the values, so an int value must meet
            // an int parameter; no widening or conversion is applied.
            Type[] types = new Type[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                types[i] = args[i].GetType();
            }

            try
            {
                // If no constructor matches, GetConstructor returns null and the Invoke call
                // throws, which lands in the catch below; an exception thrown by the constructor
                // itself lands there as well.
                var constuctor = type.GetConstructor(types);
                ILoadContext ctx = constuctor.Invoke(args) as ILoadContext;
                this.Add(ctx);
            }
            catch (Exception)
            {
                Singleton<LogManager>.Instance.LogError(string.Format("类型{0}无法找到合适的构造函数！", type.Name));
            }
        }

        /// <summary>
        /// 将字符串转换为实际对象
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected object StringToObject(string typeName, string value)
        {
            try
            {
                // Unknown tags fall through and return the raw string; the version tag ignores its
                // text and returns the version given to the constructor.
                switch (typeName)
                {
                    case "string":
                        return value;
                    case "url":
                        //把url前面加上基本前缀
                        return basePath + value;
                    case "version":
                        return version;
                    case "byte":
                        return byte.Parse(value);
                    case "char":
                        return char.Parse(value);
                    case "bool":
                        return bool.Parse(value);
                    case "short":
                        return short.Parse(value);
                    case "int":
                        return int.Parse(value);
                    case "long":
                        return long.Parse(value);
                    case "float":
                        return float.Parse(value);
                    case "double":
                        return double.Parse(value);
                    case "audio_type":
                        // audio_type is read as an integer and cast to UnityEngine.AudioType.
                        return (UnityEngine.AudioType)int.Parse(value);
                    default:
                        return value;
                }
            }
            catch (Exception ex)
            {
                Singleton<LogManager>.Instance.LogException(ex);
                // A value that fails to parse comes back as its raw string, so its runtime type
                // becomes string for constructor lookup.
                return value;
            }
        }

        /// <summary>
        /// Each forwarder raises its event only when it has subscribers.
        /// </summary>
        protected void DoSubCommitProgress(ILoadContext ctx)
        {
            if (OnSubCommitProgress != null)
                OnSubCommitProgress(ctx);
        }

        protected void DoSubLoadComplete(ILoadContext ctx)
        {
            if (OnSubLoadComplte != null)
                OnSubLoadComplte(ctx);
        }

        protected void DoSubLoadFailed(ILoadContext ctx)
        {
            if (OnSubLoadFailed != null)
                OnSubLoadFailed(ctx);
        }

    }
}
