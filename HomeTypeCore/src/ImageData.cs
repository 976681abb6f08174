/*
 * Record for one catalogue item: display text, item, model and room identifiers, model and icon
 * links, descriptive strings, model size and rise, door direction and hole type, plus flags; it
 * has no behaviour of its own.
 */
using UnityEngine;

namespace HomeTypeCore
{
    public class ImageData
    {
        public string title;
        public string text;




        public string classId;                                  //货品编码
        public string productId;                                  //货品编码
        public string meterialFlag;                         //材质标识，Mx:单个材质（x代表第几个材质），Px:多个拆件子材质 拆件编码
        public string modelId;                              //模型编码ModelJ1.json中新增的字段

        public string roomId;                               //Shelf O2OAddShelfID changed
        public string roomName;                             //Shelf O2OAddShelfID changed

        public string groupString;
        public string groupUrl;
         

        /// <summary>
        /// These link and text fields start as empty strings, while the identifier fields above
        /// start as null.
        /// </summary>
        public string icon = "";
        public string modelURL = "";
        public string modelURLCache="";
        public string dragIcon = "";
        public string homeFile = "";
        public string describe = "";
        public string describe_title = "";
        public string describe_price = "";
        public string describe_spec = "";

        public string matURL = "";

        public ImageDataType type;

        public float modelWidth;
        public float modelHeight;
        public float modelRise=0;

        public DoorDirction dirction;
        public HoleType holeType;


        public string modelFlag;                      //模型标识，包括R:single/single_t ;L:left/left_t ; SR:suite_right ; SL:suite_left
        public string posFlag;                        //位置标识，WdFt/WdFb:d 为window；WsFt/WsFb:s 为窗下的那个东西（柜子, 水池）

        /// <summary>
        /// O2O添加
        /// </summary>
        public string gotoURL;
        public string iconMatResource;             //layer
        /// <summary>
        ///O2O添加 
        /// </summary>
        // Shelf O2OAddShelfID changed
        public string createTime;                          

        public bool update;
        public bool isEnable;

        public bool popDescribe;

        //HoleData  d.center - m.center
        public float centerPosition;

    }

}
