public class DData
{
}
