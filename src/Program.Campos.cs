/*
 * Declares a public text field on the partial Program class.
 */
namespace TestDLL

{
    partial class Program

    {
       /// <summary>
       /// Starts as an empty string rather than null.
       /// </summary>
       public string error = "";
    }
}
