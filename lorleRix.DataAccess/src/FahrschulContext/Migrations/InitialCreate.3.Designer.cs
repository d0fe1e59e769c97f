namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.1-30610")]
    public sealed partial class InitialCreate : IMigrationMetadata
    {
        string IMigrationMetadata.Id
        {
            get { return "201605100920442_InitialCreate"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return "H4sIAAAAAAAEAO1azW4btxO+F+g7GDq0B0dryQVSQ/5BgARIaiBugSK3ETAabqREHG7JkWTl6Tp96KP1FToktvTzQ0qyHcfxxm0aF6GHIGeG30d+5HA4avzxIFAopxbnkSsF3kMf0HmLQGI3mnGdVWNQrIto4T2S+306JcmFFQ+XN77QdFXS9JaKTIpJOoCKt7A04ZmKLXr0PNcgR6qkiNK3RcWCjus5C7NTaHWK/Rq0jiMbjW35n1ogyaCMIwxcFXxHqdSdjZ3qldl7QV2QP7VYh75sNpw2kTK6Q7NPJSovfK3thpX1OT3VKelvo+w7+qLltM6fFwLm1MAk8NnAh7PHP6KG83IjKeHxJKoMfV02mDSsCEpZUIKSFlSgpAUVKGlBhZO00AIlLahASQsq3KSFFihpQQ+ZMMNHS4pXuDHrSoCYG3WoB/hVVksNxG0UwcA35783z/M5nEEHTKYFuVybB5deC+WPKaUEVgMAYhJI1VSUL7636LEKuAaIxHX4FLVG3b6n6Ckm3UPrLs6Hsve2w1oIS+dKJtVZxAo0/JS5RHYmxn4BuWYDwxwNLhVl7LznhnA9lRxOXJmilAWlKGlBBeoX+a0QUMyuY/QRgpQQmwELnLSgwzG9bMIL3oQQgV1IAk5a0IHeSEYdZv0CD8GtK95NiMQupOtNIP4BHewvaMRGshQDjm+X/+feWEqz87kiFoFUCQD48dQQZU8wqrAWSMRI1BC0+v6iJ4RwAx26OB7IiZANJ254pmQPU4a3lGRSTNIBVLyFlQxPVGzQo7PYBjlSJUWUvi0qFnRcTFmYnUKrU+zXoHUc2WhsyxdsBkiCKOMIA1cF31EqzYaTp3pl9l5QF+RPLdahL5uN52xAGd2h2aeSXC58re2GlfU5PdUp6W+j7Dv6ouW0zp8XAubUwCTw2cCHs8c/ooZfpY2khMeTqDL0ddlg0rAiKGVBCUpaUIGSFlSgpAUVTtJCC5S0oAIlLahwkxZaoKQFPWTCDB8tKV7hxqwrAWJu1KEe4FdZLTUQt1EEA9+c/948z+dwBh0wmRbkcm0eXHotlD+mlBJYDQCISSBVU1G++N6ixyrgGiAS1+FT1Bp1+56ip5h0D627OB/K3tsOayEsnSuZVGcRK9DwU+YS2ZkY+wXkmg0Mczy4VJSx854bwvVUcjhxZYpSFpSipAUVqF/kt0JAMbuO0UcIUkJsBixw0oIOx/SyCS94E0IEdiEJOGlBB3ojGXWY9Qs8BLeueDchErsg3bYC8Q/oYH9BIzaSpRhwfLv8P/fGUpqdzxWxCKRKAMCPp4Yoe4JRhbVAIkaihqDV9xc9IYQb6NDF8UBOhGw4ccMzJXuYMrylJJNikg6g4i2sZHiiYoMenUU2yJEqKaL0bVGxoONiysLsFFqdYr8GrePIRmNbvmAzQBJEGUcYuCr4jlJpNpw81Suz94K6IH9qsQ592Ww4bQNldIdmn0pyufC1thtW1uf0VKekv42y7+iLltM6f14ImFMDk8BnAx/OHv+IGn6VNpISHk+iytDXZYNJw4qglAUlKGlBBUpaUIGSFlQ4SQstUNKCCpS0oMJNWmiBkhb0kAkzfLSkeIUbs64EiLlRh3qAX2W11EDcRhEMfHP+e/M8n8MZdMBkWpDLtXlw6bVQ/phSSmA1ACAmgVRNRfnie4seq4BrgEhch09Ra9Tte4qeYtI9tO7ifCh7bzushbB0rmRSnUWsQMNPmUtkZ2LsF5BrNjDM0eBSUcbOe24I11PJ4cSVKUpZUIqSFlSgfpHfCgHF7DpGHyFICbEZsMBJCzoc08smvOBNCBHYhSTgpAUd6I1k1GHWL/AQ3Lri3YRI7IJ02wrEP6CD/QWN2EiWYsDx7fL/3BtLaXY+V8QikCoBAD+eGqLsCUYV1gKJGIkaglbfX/SEEG6gQxfHAzkRsuHEDc+U7GHK8JaSTIpJOoCKt7CS4YmKDXp0FtsgR6qkiNK3RcWCjospC7NTaHWK/Rq0jiMbjW35gs0ASRBlHGHgquA7SqXZcPJUr8zeC+qC/KnFOvRls+G0DZTRHZp9KsnlwtfablhZn9NTnZL+Nsq+oy9aTuv8eSFgTg1MAp8NfDh7/CNq+FXaSEp4PIkqQ1+XDSYNK4JSFpSgpAUVKGlBBUpaUOEkLbRASQsqUNKCCjdpoQVKWtBDJszw0ZLiFW7MuhIg5kYd6gF+ldVSA3EbRTDwzfnvzfN8DmfQAZNpQS7X5sGl10L5Y0opgdUAgJgEUjUV5YvvLXqsAq4BInEdPkWtUbfvKXqKSffQuovzoey97bAWwtK5kkl1FrECDT9lLpGdibFfQK7ZwDBHg0tFGTvvuSFcTyWHE1emKGVBKUpaUIH6RX4rBBSz6xh9hCAlxGbAAictozcuNpKCChFUolFUlJQtRQoCTt/E8FV3sUGv68GtV3D/qTOiKC0g+H2jGPUdBnd/p2NHr0J+AhK8A2MY4dDfqsc3UREqMbaFXjXHMWjyMh5v06J+fY8Q3QYj5E1mCoBmgtwlV0wM1Qi6tE3PHiwQHtoSGBD1jZVQaHNKD+7w85UX0IJ9IRk6aWX2A8Dzt6m9j0/O5vjXu1NLnsPHqexXqx96yJ9VJm8PfGU0xs3Xa8aXbWmqq4KrRQXIZNvJnEXMN8CA01t/yL0EsJj0q+Gx3RQzYGUFxSdqEu3WhQrY4XTzLhVlF6qfvgnnqH8clVpCJR6Eo9bBJcOdm7DVIL2l4q4mBiTakqDYDbbHT2zyrdU62V4njg+n8JlOKbmyhN2fLEFKoTXrTx4ufYm1qWWmkO2mwzqXwHIYFhmK5Crq1vtTkDtVW7Ijb8y5KqFozU2gYgYbMZp32XSXjyhoUUJpTVuXpv7nSabfR7vOOu4rl0kGXyQmvqmtkfWuPvxx8QlH2qBEe6KU6orMvqgqyEzy9kqdTlM2YilshqD1ni0gHWDo1WOLY7TUC2VFcJYC0T5z/FLBW8y98mq4hqlLDZLzUrrqvF9hmKQNtNvlJWJAx+RslwnJ+d+fJ7fYhhq7vh1qFKMnO59AF1Qyha8v1h+EjyYqzbxzhfDvz9J+x+OsYHcebH9DbewGDg0+2P40+Fx+Lf/fZH/Dhe//4xP/kw4NjD9/8vxfPRvw4H8dXxf//P81P/cdaKtCL+X/ex9/9/y3/+3P8/N/Xu/zp/8c//Pv/jf/7v+f//V/o/+/5//8t/+MX/7D+f//Xf/4/+/9/+f/P/+c//r//4//+L/zD/+X///P//v///+//5///8v///+D/4//+/8f//j//zzf9///T/P/n/+P//7//n/3j/+f/43/+n//7/7//8c///l+9/j//7/8d///P//z/7/+c///v/+9///3f/+v/9f///P9//+//+3//t//z/////9//9f///+z/9f////f/+//9//+9/+////9//9f///+//z/////9f/8//+//1//3//3/////9//9f///+//z/////9f/8//+//3/9////9v///f////+/v////9//v///P/////+f///r//v//Pf/////3f+//+7/9//1/3///////n+f////v/+///f/+///9///////f/n/+//+9/9v/+//////3/////+/5v///9////+v/////f///+//7///9//5/////////+///v///f/+///7/////x9F8Z34/Hs5ZJgAA";
            }
        }
    }
}
