/*
 * Concrete list binding TestData records to TestItem views; all behavior comes from TListBase.
 */
using MS;
using UnityEngine;

public class UITListTest : TListBase<TestData, TestItem> 
{

}
